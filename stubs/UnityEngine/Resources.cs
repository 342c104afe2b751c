// Unity stand-in: Resources reads the text assets of the Resources folder beside the build.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static string Folder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		/// <summary>
		/// The asset at a path relative to the Resources folder, named without its extension as
		/// Unity names it; null when there is none.
		/// </summary>
		public static Object Load(string path)
		{
			string directory = Path.Combine(Folder, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(directory))
				return null;
			foreach (string file in Directory.GetFiles(directory, Path.GetFileName(path) + ".*"))
				return Asset(file);
			return null;
		}

		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> assets = new List<Object>();
			string directory = Path.Combine(Folder, path);
			if (Directory.Exists(directory))
			{
				foreach (string file in Directory.GetFiles(directory))
				{
					Object asset = Asset(file);
					if (type.IsInstanceOfType(asset))
						assets.Add(asset);
				}
			}
			return assets.ToArray();
		}

		private static Object Asset(string file)
		{
			return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
		}
	}
}
