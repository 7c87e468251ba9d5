// Stand-in for Unity's UnityEngine.PlayerPrefs: saved key/value settings, kept in one JSON file (PlayerPrefs.json) in
// the folder the host sets through EngineHost.SetPlayerPrefsFolder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        /// <summary>Writes the file as {"Int":{..},"Float":{..},"String":{..}}; without a folder the values stay in memory.</summary>
        public static void Save()
        {
            if (file == null)
            {
                return;
            }
            Dictionary<string, Dictionary<string, object>> byType = new Dictionary<string, Dictionary<string, object>>();
            foreach (string type in new[] { "Int", "Float", "String" })
            {
                byType[type] = new Dictionary<string, object>();
            }
            foreach (KeyValuePair<string, object> pair in values)
            {
                byType[pair.Value is int ? "Int" : pair.Value is float ? "Float" : "String"][pair.Key] = pair.Value;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Unity writes prefs to the platform's own store, such as the registry on Windows;
            // this stub writes a JSON file of its own instead.
            File.WriteAllText(file, JsonSerializer.Serialize(byType));
        }

        /// <summary>Forgets the values in memory, then reads the file of the folder (none when folder is null).</summary>
        internal static void Load(string folder)
        {
            values.Clear();
            file = folder == null ? null : Path.Combine(Path.GetFullPath(folder), "PlayerPrefs.json");
            if (file == null || !File.Exists(file))
            {
                return;
            }
            var byType = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(file));
            foreach (KeyValuePair<string, Dictionary<string, JsonElement>> group in byType)
            {
                foreach (KeyValuePair<string, JsonElement> pair in group.Value)
                {
                    values[pair.Key] = group.Key == "Int" ? pair.Value.GetInt32() : group.Key == "Float" ? pair.Value.GetSingle() : (object)pair.Value.GetString();
                }
            }
        }
    }
}
