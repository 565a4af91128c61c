// Stand-in for the remaining engine pieces the game names: ScriptableObject, Gizmos (draws
// nothing), ColorUtility, and the namespaces it imports without using
// (UnityEngine.SceneManagement, UnityEngine.Serialization): a namespace exists in another assembly
// only through a type, so each holds one small Unity type.
using System;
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
        // "#RRGGBB"; false (and clear black) otherwise.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 0);
            uint value;
            if (htmlString == null || htmlString.Length != 7 || htmlString[0] != '#'
                || !uint.TryParse(htmlString.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
                return false;
            color = new Color((value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f, 1f);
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
