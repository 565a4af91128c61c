/*
 * Linearly blends two colors by the fraction index/total, so 0 gives startColor and total gives
 * endColor; the returned alpha is 1.
 */
using UnityEngine;

namespace Scripts.Utils
{
    /// <summary>
    /// é¢è²æ¸åç±?
    /// </summary>
    public class ColorGradual
    {
        public static Color GetColorGradual(Color startColor, Color endColor, int index, int total)
        {
            float r = (endColor.r - startColor.r) * index / total + startColor.r;
            float g = (endColor.g - startColor.g) * index / total + startColor.g;
            float b = (endColor.b - startColor.b) * index / total + startColor.b;

            return new Color(r, g, b);
        }
    }
}
