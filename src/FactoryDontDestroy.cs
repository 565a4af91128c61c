/*
 * Keeps the attached GameObject alive across scene loads by calling DontDestroyOnLoad in Awake.
 */
using UnityEngine;

public class FactoryDontDestroy : MonoBehaviour
{
    void Start()
    {
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
