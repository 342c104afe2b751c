using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers for the scene's objects and for counts kept by key.
/// </summary>
public static class ExtensionMethods
{
	/// <summary>
	/// The first object of that name at any depth below the transform; when there is none, what
	/// Transform.Find gives for a direct child.
	/// </summary>
	public static Transform FindByName(Transform parent, string name)
	{
		return Search(parent, name) ?? parent.Find(name);
	}

	private static Transform Search(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
				return child;
			Transform found = Search(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Adds the amount to the count kept for the key, which starts at 0.
	/// </summary>
	public static void AddOrIncrement<TKey>(this Dictionary<TKey, int> counts, TKey key, int amount)
	{
		int count;
		counts.TryGetValue(key, out count);
		counts[key] = count + amount;
	}
}
