// Unity stand-in: Application, with the folder for saved data taken from the
// UNITY_PERSISTENT_DATA_PATH setting (by default .garberio in the user's home).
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
	}
}
