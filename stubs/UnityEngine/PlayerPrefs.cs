// Stand-in for the Unity engine: PlayerPrefs, in memory, and written to a file when the host names one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        /// <summary>Names the file the prefs live in (or none), reading what it holds. A line is
        /// "kind TAB key TAB value" with kind s, f or i.</summary>
        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                if (p[0] == "i") values[p[1]] = int.Parse(p[2], CultureInfo.InvariantCulture);
                else if (p[0] == "f") values[p[1]] = float.Parse(p[2], CultureInfo.InvariantCulture);
                else values[p[1]] = p[2];
            }
        }

        static void Save()
        {
            if (file == null) return;
            File.WriteAllLines(file, values.Select(v =>
                (v.Value is int ? "i" : v.Value is float ? "f" : "s") + "\t" + v.Key + "\t" + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
        }

        static void Set(string key, object value) { values[key] = value; Save(); }
        static T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) && v is T t ? t : fallback; }

        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }
}
