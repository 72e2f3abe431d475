// Stand-in for the Unity engine: PlayerPrefs (one file in persistentDataPath) and JsonUtility (on System.Text.Json).
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Data
        {
            public Dictionary<string, int> ints = new();
            public Dictionary<string, string> strings = new();
        }
        static Data data;
        static string file;

        // Read at first use, and again whenever persistentDataPath changes.
        static Data D
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (f != file)
                {
                    file = f;
                    data = File.Exists(f) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(f), JsonUtility.options) : new Data();
                }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => D.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { D.strings.Remove(key); D.ints[key] = value; }
        public static void SetString(string key, string value) { D.ints.Remove(key); D.strings[key] = value; }
        public static void DeleteKey(string key) { D.ints.Remove(key); D.strings.Remove(key); }
        public static void DeleteAll() { D.ints.Clear(); D.strings.Clear(); }
        public static void Save() { var d = D; File.WriteAllText(file, JsonSerializer.Serialize(d, JsonUtility.options)); }
    }

    // Public fields, as the engine's: {"_infoList":[{"roomId":2,"torchLighted":true}]}
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields also writes public properties and leaves out private
        /// [SerializeField] fields, whereas Unity's JsonUtility writes public and [SerializeField]
        /// fields and no properties.
        /// </summary>
        internal static readonly JsonSerializerOptions options = new() { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        public static string ToJson(object obj) => obj is null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json, options);
    }
}
