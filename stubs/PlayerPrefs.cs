// Stand-in for PreviewLabs' PlayerPrefs: a working key/value store kept in "PlayerPrefs.txt" under
// Application.persistentDataPath, read at first use (and again when that path changes) and written on
// Flush. One entry a line: key:type:value, with '\', ':' and line breaks escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loaded_path;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, object> Store
		{
			get
			{
				if (loaded_path != Application.persistentDataPath) Load();
				return values;
			}
		}

		public static bool HasKey(string key) => Store.ContainsKey(key);

		public static int GetInt(string key) => Store.TryGetValue(key, out object v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : 0;
		public static long GetLong(string key) => Store.TryGetValue(key, out object v) ? Convert.ToInt64(v, CultureInfo.InvariantCulture) : 0L;
		public static float GetFloat(string key) => Store.TryGetValue(key, out object v) ? Convert.ToSingle(v, CultureInfo.InvariantCulture) : 0f;
		public static bool GetBool(string key) => Store.TryGetValue(key, out object v) && Convert.ToBoolean(v, CultureInfo.InvariantCulture);
		public static string GetString(string key, string defaultValue) => Store.TryGetValue(key, out object v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : defaultValue;

		public static void SetInt(string key, int value) => Store[key] = value;
		public static void SetLong(string key, long value) => Store[key] = value;
		public static void SetFloat(string key, float value) => Store[key] = value;
		public static void SetBool(string key, bool value) => Store[key] = value;
		public static void SetString(string key, string value) => Store[key] = value;

		public static void Flush()
		{
			var text = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Store)
			{
				string type = kv.Value switch { int _ => "int", long _ => "long", float _ => "float", bool _ => "bool", _ => "string" };
				string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				text.Append(Escape(kv.Key)).Append(':').Append(type).Append(':').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, text.ToString());
		}

		static void Load()
		{
			values.Clear();
			loaded_path = Application.persistentDataPath;
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] f = line.Split(':');
				if (f.Length != 3) continue;
				string key = Unescape(f[0]), value = Unescape(f[2]);
				CultureInfo inv = CultureInfo.InvariantCulture;
				switch (f[1])
				{
					case "int": values[key] = int.Parse(value, inv); break;
					case "long": values[key] = long.Parse(value, inv); break;
					case "float": values[key] = float.Parse(value, inv); break;
					case "bool": values[key] = bool.Parse(value); break;
					default: values[key] = value; break;
				}
			}
		}

		static string Escape(string s) => (s ?? "").Replace("\\", "\\\\").Replace(":", "\\c").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 'c' ? ':' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
