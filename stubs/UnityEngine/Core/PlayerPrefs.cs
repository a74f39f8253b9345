// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in the file PlayerPrefs.txt under
// Engine.DataRoot (one "key<TAB>type<TAB>value" line each, escaped), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;

		static string FilePath
		{
			get { return Path.Combine(Engine.DataRoot, "PlayerPrefs.txt"); }
		}

		internal static void Forget()
		{
			s_Values = null;
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
						{
							string[] parts = line.Split('\t');
							if (parts.Length != 3)
							{
								continue;
							}
							string key = Unescape(parts[0]);
							string value = Unescape(parts[2]);
							if (parts[1] == "i")
							{
								s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
							}
							else if (parts[1] == "f")
							{
								s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
							}
							else
							{
								s_Values[key] = value;
							}
						}
					}
				}
				return s_Values;
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value == null ? "" : value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Save();
			}
		}

		public static void Save()
		{
			if (s_Values == null)
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in s_Values)
			{
				string type;
				string value;
				if (kv.Value is int)
				{
					type = "i";
					value = ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (kv.Value is float)
				{
					type = "f";
					value = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "s";
					value = (string)kv.Value;
				}
				sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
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
