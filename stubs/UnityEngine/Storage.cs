// Stand-in for the Unity engine's PlayerPrefs, Resources and TextAsset: saved data in memory and a file, data files beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // Read back what the last Save wrote, on first use after a start; each value is kept with its type.
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                    {
                        JsonElement v = p.Value[1];
                        string type = p.Value[0].GetString();
                        prefs[p.Key] = type == "i" ? v.GetInt32() : type == "f" ? v.GetSingle() : (object)v.GetString();
                    }
                return prefs;
            }
        }

        internal static void Reload() { prefs = null; }

        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }

        /// <summary>
        /// Here the file is written only when Save is called, while Unity also saves preferences by
        /// itself when the application quits.
        /// </summary>
        public static void Save()
        {
            var saved = new Dictionary<string, object[]>();
            foreach (var p in Prefs) saved[p.Key] = new[] { p.Value is int ? "i" : p.Value is float ? "f" : "s", p.Value };
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>A data file from the Resources folder beside the program, by its name without extension.</summary>
        public static Object Load(string path)
        {
            // Only text files ending .json, .txt or .bytes are found, and each comes back as a
            // TextAsset read as text, while Unity's Resources.Load returns whatever asset type is
            // stored at the path.
            foreach (string ext in new[] { ".json", ".txt", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }
}
