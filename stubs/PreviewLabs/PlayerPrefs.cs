// Stand-in for PreviewLabs.PlayerPrefs (a file-backed PlayerPrefs); written for this project.
// The values live in memory and are kept as one JSON object in playerprefs.txt under
// Application.persistentDataPath: Init reads the file (as does the first use before it), Flush
// writes it.
using System.Collections.Generic;
using System.IO;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> loaded;

		static Dictionary<string, object> values
		{
			get
			{
				if (loaded == null) Init();
				return loaded;
			}
		}

		static string FilePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, "playerprefs.txt"); }
		}

		// Loads the saved values; a missing or unreadable file gives no values.
		public static void Init()
		{
			loaded = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;

			var dic = MiniJSON.Json.Deserialize(File.ReadAllText(FilePath)) as Dictionary<string, object>;
			if (dic != null) loaded = dic;
		}

		public static void Flush()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, MiniJSON.Json.Serialize(values));
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		// 0 when the key is missing or does not hold a whole number.
		public static int GetInt(string key)
		{
			object value;
			if (values.TryGetValue(key, out value) && value is int) return (int)value;
			return 0;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		// def when the key is missing; a whole number read back from the file counts too.
		public static float GetFloat(string key, float def)
		{
			object value;
			if (values.TryGetValue(key, out value) && (value is float || value is int)) return System.Convert.ToSingle(value);
			return def;
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
		}
	}
}
