// Unity engine stand-in (plain, not the real engine): PlayerPrefs kept in a JSON file
// (PlayerPrefs.json) in the folder named by env UNITY_PREFS_DIR (default: a folder under temp).
// Written on every change; re-read when that folder changes or after Host.Reset.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedDir;

        static string Dir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "unity-prefs") : dir;
            }
        }

        static Dictionary<string, object> Data
        {
            get
            {
                string dir = Dir;
                if (data == null || dir != loadedDir)
                {
                    string file = Path.Combine(dir, "PlayerPrefs.json");
                    data = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file),
                            new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
                        : null;
                    data = data ?? new Dictionary<string, object>();
                    loadedDir = dir;
                }
                return data;
            }
        }

        internal static void Unload()
        {
            data = null;
        }

        static void Set(string key, object value)
        {
            Data[key] = value;
            Save();
        }

        public static void Save()
        {
            Dictionary<string, object> d = Data;
            Directory.CreateDirectory(loadedDir);
            File.WriteAllText(Path.Combine(loadedDir, "PlayerPrefs.json"), JsonConvert.SerializeObject(d));
        }

        public static void SetInt(string key, int value)
        {
            Set(key, (long)value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Data.TryGetValue(key, out v) && v is long ? (int)(long)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Data.ContainsKey(key);
        }
    }
}
