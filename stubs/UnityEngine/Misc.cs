// Stand-in for the remaining engine pieces the game names: ScriptableObject, Gizmos (draws
// nothing), ColorUtility, and the namespaces it imports without using
// (UnityEngine.SceneManagement, UnityEngine.Serialization): a namespace exists in another assembly
// only through a type, so each holds one small Unity type.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
    }

    public sealed partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public partial class ColorUtility
    {
        static readonly Dictionary<string, string> s_Named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", "#FF0000FF" }, { "cyan", "#00FFFFFF" }, { "blue", "#0000FFFF" }, { "darkblue", "#0000A0FF" },
            { "lightblue", "#ADD8E6FF" }, { "purple", "#800080FF" }, { "yellow", "#FFFF00FF" }, { "lime", "#00FF00FF" },
            { "fuchsia", "#FF00FFFF" }, { "white", "#FFFFFFFF" }, { "silver", "#C0C0C0FF" }, { "grey", "#808080FF" },
            { "black", "#000000FF" }, { "orange", "#FFA500FF" }, { "brown", "#A52A2AFF" }, { "maroon", "#800000FF" },
            { "green", "#008000FF" }, { "olive", "#808000FF" }, { "navy", "#000080FF" }, { "teal", "#008080FF" },
            { "aqua", "#00FFFFFF" }, { "magenta", "#FF00FFFF" },
        };

        // "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name; false (and clear black) otherwise.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 0);
            if (string.IsNullOrEmpty(htmlString))
                return false;
            string hex;
            if (htmlString[0] == '#')
                hex = htmlString.Substring(1);
            else if (s_Named.TryGetValue(htmlString, out hex))
                hex = hex.Substring(1);
            else
                return false;

            if (hex.Length == 3 || hex.Length == 4)
            {
                var doubled = new char[hex.Length * 2];
                for (int i = 0; i < hex.Length; i++)
                    doubled[2 * i] = doubled[2 * i + 1] = hex[i];
                hex = new string(doubled);
            }
            if (hex.Length != 6 && hex.Length != 8)
                return false;
            uint value;
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
                return false;
            if (hex.Length == 6)
                value = (value << 8) | 0xFF;
            color = new Color((value >> 24 & 0xFF) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public partial class FormerlySerializedAsAttribute : Attribute
    {
    }
}
