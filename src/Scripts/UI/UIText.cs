/*
 * On start, treats the Text's current content as a lookup key and replaces it with the localized
 * string.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Scene;

namespace Scripts.UI
{
    public class UIText : MonoBehaviour
    {
        public Text key;
        void Start()
        {
            key.text = LocalizationManager.Instance.LocalizationString(key.text);
        }

        void OnDestroy()
        {
        }
    }
}
