// Stands in for UnityEngine.Application, Screen and SystemInfo as a Linux player: paths beside the
// game assembly (persistent data where PERSISTENT_DATA_PATH points, else under local app data),
// a 720x1280 screen, the language of the current UI culture.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian,
        Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public partial class Application
    {
        /// <summary>PERSISTENT_DATA_PATH if set, else a folder under the user's local app data; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "UnityStandIn");
                path = path.TrimEnd('/', '\\');
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// Only stored in this stub; Unity paces its frame loop by this value.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always a local network in this stub; Unity reports the device's actual connection,
        /// NotReachable when offline.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>From CultureInfo.CurrentUICulture (zh → Chinese(Simplified|Traditional); invariant → English).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh")
                    return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") || c.Name.EndsWith("MO")
                        ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (c.Equals(CultureInfo.InvariantCulture)) return SystemLanguage.English;
                while (!c.IsNeutralCulture && !c.Parent.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
                SystemLanguage lang;
                return Enum.TryParse(c.EnglishName.Split(' ')[0], out lang) ? lang : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Only sets StandIn.QuitRequested here; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { StandIn.QuitRequested = true; }
    }

    public partial class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }

        /// <summary>0: unknown (callers use their default).</summary>
        public static float dpi { get { return 0f; } }
    }

    public partial class SystemInfo
    {
        /// <summary>Stable per persistentDataPath: kept in a file there.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "DeviceUniqueIdentifier.txt");
                if (File.Exists(path)) return File.ReadAllText(path).Trim();
                string id = Guid.NewGuid().ToString("N");
                File.WriteAllText(path, id);
                return id;
            }
        }

        /// <summary>
        /// Always true in this stub; Unity reports what the graphics device supports.
        /// </summary>
        public static bool supportsInstancing { get { return true; } }
    }

    /// <summary>Java objects exist only in an Android player: calls fail here.</summary>
    public partial class AndroidJavaObject
    {
        internal AndroidJavaObject() { }

        public void CallStatic(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException("Java calls need an Android player");
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
