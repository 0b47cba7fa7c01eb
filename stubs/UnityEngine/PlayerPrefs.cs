// Plain stand-in for the Unity engine: PlayerPrefs kept in a JSON file under
// Application.dataPath, and Resources read from its Resources folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> s_Prefs;

		private static string FilePath
		{
			get { return Path.Combine(Application.dataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, string> Prefs
		{
			get
			{
				if (s_Prefs == null)
				{
					s_Prefs = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return s_Prefs;
			}
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}
	}

	public static class Resources
	{
		/// <summary>
		/// A text resource at dataPath/Resources/path with any extension, or null.
		/// </summary>
		public static Object Load(string path)
		{
			string folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(folder))
				return null;
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
				return new TextAsset(File.ReadAllText(file));
			return null;
		}
	}
}
