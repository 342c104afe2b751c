// Unity stand-in: Resources reads the text assets of the Resources folder beside the build.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static string Folder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		/// <summary>
		/// The text asset at a path relative to the Resources folder, named without its extension
		/// as Unity names it. Any other path names a prefab, which the project does not hold: a
		/// blank object stands for it.
		/// </summary>
		public static Object Load(string path)
		{
			string directory = Path.Combine(Folder, Path.GetDirectoryName(path) ?? string.Empty);
			if (Directory.Exists(directory))
			{
				foreach (string file in Directory.GetFiles(directory, Path.GetFileName(path) + ".*"))
					return Asset(file);
			}
			GameObject prefab = Engine.Prefab(path);
			if (prefab != null)
				return prefab;
			if (!prefabs.TryGetValue(path, out prefab) || !prefab)
			{
				prefab = GameObject.Blank(Path.GetFileName(path));
				prefab.SetActive(false);
				prefab.keptOnLoad = true;
				prefab.asset = true;
				prefabs[path] = prefab;
			}
			return prefab;
		}

		public static Object Load(string path, Type type)
		{
			Object asset = Load(path);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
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
