using UnityEngine;
using UnityEngine.UI;

namespace Scripts.Core.Resource
{
    public static class AssetRef
    {
        /// <summary>
        /// Shows the sprite at path (under Resources) in the image.
        /// </summary>
        public static void SetImage(this Image image, string path)
        {
            image.sprite = Resources.Load<Sprite>(path);
        }
    }
}
