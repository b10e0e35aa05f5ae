// Stand-in for part of the Unity engine: PlayerPrefs, kept as a JSON object in the file
// PlayerLoop.PrefsPath, read on first use and written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> prefs;

        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null)
                    return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(PlayerLoop.PrefsPath))
                {
                    foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(PlayerLoop.PrefsPath)).RootElement.EnumerateObject())
                        prefs[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
                }
                return prefs;
            }
        }

        /// <summary>
        /// Every change rewrites the whole file here, unlike Unity, which keeps changes in memory
        /// until PlayerPrefs.Save or quit.
        /// </summary>
        private static void Save()
        {
            File.WriteAllText(PlayerLoop.PrefsPath, JsonSerializer.Serialize(Prefs));
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Prefs.TryGetValue(key, out object value) && value is int i ? i : 0;
        }

        public static string GetString(string key)
        {
            return Prefs.TryGetValue(key, out object value) && value is string s ? s : "";
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }
    }
}
