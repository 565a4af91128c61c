/*
 * Keeps one BaseTenjin component per key and creates it on first request. Each one lives on its
 * own hidden GameObject that survives scene loads. It is added as AndroidTenjin and initialized
 * with or without the shared secret, depending on which overload created it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Tenjin
{
    public delegate void DeferredDeeplinkDelegate(Dictionary<string,string> deferredLinkData);

    public static BaseTenjin getInstance(string apiKey)
    {
        if (!_instances.ContainsKey(apiKey))
        {
            _instances.Add(apiKey, createTenjin(apiKey, null));
        }

        return _instances[apiKey];
    }

    public static BaseTenjin getInstance(string apiKey, string sharedSecret)
    {
        // The key joins both values, so this overload keeps entries apart from the apiKey-only
        // overload for the same apiKey.
        string tenjinKey = apiKey + "." + sharedSecret;

        if (!_instances.ContainsKey(tenjinKey))
        {
            _instances.Add(tenjinKey, createTenjin(apiKey, sharedSecret));
        }

        return _instances[tenjinKey];
    }

    private static BaseTenjin createTenjin(string apiKey, string sharedSecret)
    {

        GameObject tenjinGameObject = new GameObject("Tenjin");
        // HideAndDontSave keeps the object out of the hierarchy and out of saved scenes, and
        // DontDestroyOnLoad keeps it across scene loads.
        tenjinGameObject.hideFlags = HideFlags.HideAndDontSave;
        Object.DontDestroyOnLoad(tenjinGameObject);

        BaseTenjin nugget = tenjinGameObject.AddComponent<AndroidTenjin>();

        if (sharedSecret != null)
        {
            nugget.Init(apiKey, sharedSecret);
        }
        else
        {
            nugget.Init(apiKey);
        }

        return nugget;
    }

    /// <summary>
    /// Static cache shared by both getInstance overloads for the life of the app.
    /// </summary>
    private static Dictionary<string, BaseTenjin> _instances = new Dictionary<string, BaseTenjin>();
}
