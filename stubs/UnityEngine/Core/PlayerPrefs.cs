// Stand-in for UnityEngine's PlayerPrefs (Unity engine is not available here): kept in one JSON file in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal const string FileName = "playerprefs.json";

        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static readonly object s_Lock = new object();
        static Store s_Store;
        static bool s_Dirty;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        static Store Data
        {
            get
            {
                if (s_Store != null) return s_Store;
                Store store = null;
                string path = FilePath;
                if (File.Exists(path))
                {
                    try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), s_Json); }
                    catch (Exception e) { Console.WriteLine("PlayerPrefs: could not read " + path + ": " + e.Message); }
                }
                s_Store = store ?? new Store();
                return s_Store;
            }
        }

        static void Remove(Store d, string key)
        {
            d.ints.Remove(key);
            d.floats.Remove(key);
            d.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock) { Store d = Data; Remove(d, key); d.ints[key] = value; s_Dirty = true; }
        }

        public static void SetFloat(string key, float value)
        {
            lock (s_Lock) { Store d = Data; Remove(d, key); d.floats[key] = value; s_Dirty = true; }
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock) { Store d = Data; Remove(d, key); d.strings[key] = value ?? ""; s_Dirty = true; }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock) { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock) { Store d = Data; return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key); }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock) { Remove(Data, key); s_Dirty = true; }
        }

        public static void DeleteAll()
        {
            lock (s_Lock) { s_Store = new Store(); s_Dirty = true; }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Store == null) return;
                s_Dirty = false;
                // Unity keeps prefs in a platform store such as the Windows registry; here the
                // whole store is written as one JSON file, and only an IOException is caught and
                // logged.
                try { File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Store, s_Json)); }
                catch (IOException e) { Console.WriteLine("PlayerPrefs: could not write " + FilePath + ": " + e.Message); }
            }
        }

        // Written at the end of every frame in which something changed, as the player writes them out in the background.
        internal static void Flush()
        {
            if (s_Dirty) Save();
        }

        // Forgets the cache: the next access reads the file of the current data folder.
        internal static void Unload()
        {
            lock (s_Lock)
            {
                Flush();
                s_Store = null;
                s_Dirty = false;
            }
        }
    }
}
