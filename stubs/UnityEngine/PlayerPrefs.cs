// Stands in for UnityEngine.PlayerPrefs: int and string values kept in one JSON file,
// PlayerPrefs.json in Application.persistentDataPath; read on first use (again after
// StandIn.Reset), written on every change and on Save, to the file it was read from.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public partial class PlayerPrefs
    {
        /// <summary>
        /// Keeps all values in one dictionary behind a single lock and rewrites the whole JSON file
        /// on each SetInt or SetString, unlike Unity, which holds changes in memory until Save or
        /// quitting.
        /// </summary>
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Values;
        static string s_Path;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) Load();
                return s_Values;
            }
        }

        internal static void Unload() { lock (s_Lock) s_Values = null; }

        static void Load()
        {
            var values = new Dictionary<string, object>();
            string path = s_Path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (File.Exists(path))
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement section;
                    if (doc.RootElement.TryGetProperty("ints", out section))
                        foreach (JsonProperty p in section.EnumerateObject()) values[p.Name] = p.Value.GetInt32();
                    if (doc.RootElement.TryGetProperty("strings", out section))
                        foreach (JsonProperty p in section.EnumerateObject()) values[p.Name] = p.Value.GetString();
                }
            }
            s_Values = values;
        }

        static void Write()
        {
            var ints = new SortedDictionary<string, int>();
            var strings = new SortedDictionary<string, string>();
            foreach (var kv in Values)
            {
                if (kv.Value is int i) ints[kv.Key] = i;
                else strings[kv.Key] = (string)kv.Value;
            }
            var all = new Dictionary<string, object> { { "ints", ints }, { "strings", strings } };
            File.WriteAllText(s_Path, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true }));
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
            }
        }

        static void Set(string key, object value)
        {
            lock (s_Lock)
            {
                Values[key] = value;
                Write();
            }
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void Save() { lock (s_Lock) Write(); }
    }
}
