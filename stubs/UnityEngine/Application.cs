// Unity stand-in: Application. Levels are loaded by the stand-in's frames through the host's
// loader; the folder for saved data comes from the UNITY_PERSISTENT_DATA_PATH setting (by default
// .garberio in the user's home); OpenURL prints the address it would open.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				return string.IsNullOrEmpty(path)
					? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".garberio")
					: path;
			}
		}

		public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
		public static int loadedLevel { get { return Engine.LoadedLevel; } }
		public static bool isEditor { get { return false; } }

		public static event Action<string> URLOpened;
		public static event Action Quitting;

		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Engine.LoadLevelAsync(name);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Open URL: " + url);
			if (URLOpened != null)
				URLOpened(url);
		}

		public static void Quit()
		{
			Debug.Log("Quit");
			if (Quitting != null)
				Quitting();
		}
	}
}
