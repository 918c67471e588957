// The engine's plain stand-in (UnityEngine): PlayerPrefs, kept in the file PlayerPrefs.txt in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// One line a key: kind (i, f or s), tab, key, tab, value; tabs, newlines and backslashes escaped.
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				string file = FilePath;
				if (prefs != null && loadedFrom == file) return prefs;
				prefs = new Dictionary<string, object>();
				loadedFrom = file;
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[0] == "f") prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
						else prefs[key] = v;
					}
				return prefs;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Prefs)
			{
				string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				b.Append(kind).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
		}

		/// <summary>
		/// Every change is written to the file at once here, since Set, DeleteKey and DeleteAll all
		/// call Save, while Unity keeps changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}
}
