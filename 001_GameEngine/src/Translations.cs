using System.Collections.Generic;

/// <summary>
/// The game's words in the current language, by number.
/// </summary>
public static class Translations
{
	private static Dictionary<int, string> strings = new Dictionary<int, string>();

	public static string GetString(int id)
	{
		string text;
		return strings.TryGetValue(id, out text) ? text : string.Empty;
	}
}
