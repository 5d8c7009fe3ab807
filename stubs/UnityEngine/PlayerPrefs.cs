// Stand-in for the Unity engine: PlayerPrefs, kept in playerprefs.txt in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";

		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, FileName);
				// The file is read again whenever Application.persistentDataPath changes, and
				// values not yet saved are dropped. Unity keeps one store for the running
				// application, independent of that folder.
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = Load(path);
					s_LoadedFrom = path;
				}
				return s_Values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key) { Values.Remove(key); }

		/// <summary>Writes every value to the file.</summary>
		public static void Save()
		{
			Dictionary<string, object> values = Values;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type;
				string text;
				if (kv.Value is int)
				{
					type = "i";
					text = ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (kv.Value is float)
				{
					type = "f";
					text = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "s";
					text = (string)kv.Value;
				}
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			// Only this call writes the file. Unity also saves PlayerPrefs by itself when the
			// application quits, which this stub never does.
			File.WriteAllText(s_LoadedFrom, sb.ToString(), new UTF8Encoding(false));
		}

		/// <summary>Forgets the loaded values, so the next use reads the file of the current data folder.</summary>
		internal static void Reload()
		{
			s_Values = null;
			s_LoadedFrom = null;
		}

		static Dictionary<string, object> Load(string path)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(path))
			{
				return values;
			}
			foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n'))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				string text = Unescape(parts[2]);
				if (parts[0] == "i")
				{
					int i;
					if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					{
						values[key] = i;
					}
				}
				else if (parts[0] == "f")
				{
					float f;
					if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
					{
						values[key] = f;
					}
				}
				else
				{
					values[key] = text;
				}
			}
			return values;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
