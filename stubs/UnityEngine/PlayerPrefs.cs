// Stand-in for the Unity engine: PlayerPrefs, kept in memory and saved on every change to
// {Application.persistentDataPath}/PlayerPrefs.txt (one "kind key value" line per key, key and value URL-escaped).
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
		static string s_File;

		// persistentDataPath 가 바뀌면 (테스트) 그 폴더의 파일을 다시 읽는다.
		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.txt");
				if (s_Values != null && s_File == file)
					return s_Values;
				s_File = file;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] p = line.Split(' ');
						if (p.Length != 3)
							continue;
						string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
						if (p[0] == "i")
							s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
						else if (p[0] == "f")
							s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
						else
							s_Values[key] = value;
					}
				return s_Values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in s_Values)
			{
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string text = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append(' ').Append(Uri.EscapeDataString(kv.Key)).Append(' ').Append(Uri.EscapeDataString(text)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(s_File));
			File.WriteAllText(s_File, sb.ToString());
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
	}
}
