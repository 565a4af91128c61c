/*
 * Holds the delegates that report a share result for a platform string, plus the entry point for
 * native sharing. Init points the success and cancel delegates at the two private handlers.
 * NativeShare only logs. Each handler logs and calls its delegate only when that delegate is
 * non-null. Instance returns the cached object and creates one with new when none is cached.
 */
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShareManager : MonoBehaviour
{
    public delegate void OnShareCancel(string platform);
    public delegate void OnShareSuccess(string platform);

    private static ShareManager _instance = null;
    public static ShareManager Instance
    {
        get
        {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new ShareManager();
            }
            return _instance;
        }
    }

    public OnShareSuccess _onShareSuccess;
    public OnShareCancel _onShareCancel;

    /// <summary>
    /// Until this runs, both delegates are null, so the handlers below return without logging
    /// anything.
    /// </summary>
    public void Init()
    {
        _onShareSuccess = OnNativeShareSuccess;
        _onShareCancel = OnNativeShareCancel;
    }

    public void NativeShare(string text, Texture2D texture = null)
    {
        Debug.Log("NativeShare");
    }

    // 第三方分享回调
    private void OnNativeShareSuccess(string result)
    {
        if (_onShareSuccess != null)
        {
            Debug.Log ("torlatia share success");
            _onShareSuccess(result);
        }
    }
    private void OnNativeShareCancel(string result)
    {
        if (_onShareCancel != null)
        {
            Debug.Log ("torlatia share fail");
            _onShareCancel(result);
        }
    }
}
