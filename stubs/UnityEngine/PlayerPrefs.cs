// Stands in for Unity's PlayerPrefs: kept in memory and written to PlayerPrefs.json in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Loaded on first use; ints are kept as long and floats as double, as JSON reads them back.
        static Dictionary<string, object> Entries => data ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
            : new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => Entries.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Entries.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Entries.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Entries.ContainsKey(key);
        public static void DeleteKey(string key) { Entries.Remove(key); Save(); }
        /// <summary>
        /// Every set and every delete calls this, so the whole file is rewritten at once, while
        /// Unity holds changes until PlayerPrefs.Save or quitting.
        /// </summary>
        static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Entries));

        static void Set(string key, object value) { Entries[key] = value; Save(); }
        internal static void Clear() => data = null;
    }
}
