/*
 * On start, styles an optional Image and an optional Text by the game's scene mode. DARK selects
 * index 0 of key and _colors, and any other mode selects index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Resource;
using Scripts.Core.Scene;

namespace Scripts.UI
{
    public class UIThemeLoader : MonoBehaviour
    {
        public string[] key;
        public Image _image;
        public Text _text;
        public Color[] _colors;
		public bool _needResize = false;

        void Start()
        {
            if (_image != null)
            {
				if (GameManager.GetInstance().SceneMode == SceneMode.DARK)
				{
					_image.SetImage(key[0]);
				}
				else
				{
					_image.SetImage(key[1]);
				}

				if (_needResize) {
					// The resize runs only when requested, after the sprite swap, so it uses the
					// new sprite's size.
					_image.SetNativeSize ();
				}
            }

            if (_text != null)
            {
				if (GameManager.GetInstance().SceneMode == SceneMode.DARK)
				{
					// Only RGB is copied, so the text's alpha becomes 1 whatever alpha the
					// configured color has.
					_text.color = new Color(_colors[0].r, _colors[0].g, _colors[0].b);
				}
				else
				{
					_text.color = new Color(_colors[1].r, _colors[1].g, _colors[1].b);
				}
            }
        }

        void OnDestroy()
        {
        }
    }
}
