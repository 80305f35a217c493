// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private sealed class Entry
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        private static Dictionary<string, Entry> s_dicPrefs;

        internal static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        /// <summary>Forgets the cache; the next call reads the file again.</summary>
        internal static void Reset()
        {
            s_dicPrefs = null;
        }

        private static Dictionary<string, Entry> Prefs
        {
            get
            {
                if (s_dicPrefs == null)
                {
                    s_dicPrefs = new Dictionary<string, Entry>();
                    if (File.Exists(FilePath))
                    {
                        s_dicPrefs = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath)) ?? s_dicPrefs;
                    }
                }
                return s_dicPrefs;
            }
        }

        private static string Get(string key, string strType)
        {
            Entry e;
            if (Prefs.TryGetValue(key, out e) && e.Type == strType)
            {
                return e.Value;
            }
            return null;
        }

        private static void Set(string key, string strType, string value)
        {
            Entry e = new Entry();
            e.Type = strType;
            e.Value = value;
            Prefs[key] = e;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string s = Get(key, "int");
            return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string s = Get(key, "float");
            return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value ?? string.Empty);
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }
}
