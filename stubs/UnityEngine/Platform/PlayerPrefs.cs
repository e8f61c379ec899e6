// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key/value settings kept in
// <persistentDataPath>/PlayerPrefs.txt, one "type<TAB>key<TAB>value" line each (tab, newline and backslash escaped);
// every change is written through, and the file is read again when the persistent folder changes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        static readonly Dictionary<string, (char type, string value)> entries = new Dictionary<string, (char, string)>();
        static string loadedFrom;

        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, 's', out var v) ? v : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, 'i', out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, 'f', out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static bool HasKey(string key) { Load(); return entries.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Load();
            if (entries.Remove(key)) Write();
        }

        public static void DeleteAll()
        {
            Load();
            entries.Clear();
            Write();
        }

        /// <summary>
        /// Save here only rewrites the file with what is already stored, since each Set and Delete
        /// call writes it at once; Unity instead keeps such changes in memory and writes them to
        /// disk on Save or when the application quits.
        /// </summary>
        public static void Save() { Load(); Write(); }

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static void Set(string key, char type, string value)
        {
            Load();
            entries[key] = (type, value);
            Write();
        }

        static bool Get(string key, char type, out string value)
        {
            Load();
            value = null;
            if (!entries.TryGetValue(key, out var e) || e.type != type) return false;
            value = e.value;
            return true;
        }

        static void Load()
        {
            var path = FilePath;
            if (path == loadedFrom) return;
            loadedFrom = path;
            entries.Clear();
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3 || parts[0].Length != 1) continue;
                entries[Unescape(parts[1])] = (parts[0][0], Unescape(parts[2]));
            }
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var pair in entries)
                sb.Append(pair.Value.type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value.value)).Append('\n');
            File.WriteAllText(loadedFrom, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
