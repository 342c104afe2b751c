/*
 * Checks Translations against the language data. The tests cover switching language from the menu,
 * lookup by numeric id and by Translations.ID, and filling values into a text. They also check
 * that every text the code formats has a {n} placeholder for each value passed. The current
 * language is shared static state, so each test that switches to German restores en_US in a
 * finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TranslationTests
{
	[Fact]
	public void TheLanguageMenuChangesAndKeepsTheLanguage()
	{
		string install = HostHelper.NewInstall();
		HostHelper.Boot();
		HostHelper.Expect(STATES.Tutorial, "Default");
		HostHelper.Expect(STATES.LanguageMenu, "LanguageMenu");
		// Sorting by object name keeps the assertion independent of the order FindObjectsOfType
		// returns.
		string[] buttons = Object.FindObjectsOfType<LanguageButton>().Select(b => b.gameObject.name).OrderBy(n => n).ToArray();
		Assert.Equal(new[] { "de_DE", "en_US" }, buttons);

		HostHelper.Do("send de_DE Press");
		try
		{
			Assert.Equal(Languages.de_DE, Translations.CurrentLanguage);
			Assert.Equal("Möchtest du das Spiel beenden?", Translations.GetString(Translations.ID.Message_Confirm_Quit));
			// The chosen language is saved under Language in PlayerPrefs.json.
			Assert.Contains("\"Language\":\"de_DE\"", File.ReadAllText(Path.Combine(install, "PlayerPrefs.json")));
			HostHelper.Expect(STATES.Tutorial, "Back");
		}
		finally
		{
			Translations.ChangeLanguage("en_US");
		}
	}

	[Fact]
	public void StringsAreFoundByNumberAndByNameWithEnglishForWhatALanguageLacks()
	{
		HostHelper.NewInstall();
		Translations.ChangeLanguage("en_US");
		Assert.Equal("Bridge", Translations.GetString(1691));
		Assert.Equal("Do you want to quit the game?", Translations.GetString(Translations.ID.Message_Confirm_Quit));
		// The two values fill the two placeholders, giving 2h and 5min.
		Assert.Equal("New daily quests in 2h 5min", Translations.GetString(2079, 2, 5));
		// An id with no text gives an empty string instead of an error.
		Assert.Equal(string.Empty, Translations.GetString(999999));
		try
		{
			Translations.ChangeLanguage("de_DE");
			Assert.Equal("Brücke", Translations.GetString(1691));
			Assert.Equal("Morgana Le Fay", Translations.GetString(20062));
		}
		finally
		{
			Translations.ChangeLanguage("en_US");
		}
	}

	[Fact]
	public void EveryTextTheCodeFillsInHasAPlaceForEachValueInBothLanguages()
	{
		// The strings the code formats, with the number of values it passes them.
		Dictionary<int, int> formatted = new Dictionary<int, int>
		{
			{ 1118, 1 }, { 1381, 1 }, { 1629, 1 }, { 1732, 1 }, { 2079, 2 }, { 3020, 1 }, { 4004, 1 },
			{ 4005, 3 }, { 4013, 1 }, { 4014, 1 }, { 4024, 1 }, { 4034, 1 }, { 4045, 1 }
		};
		HostHelper.NewInstall();
		try
		{
			foreach (string language in new[] { "en_US", "de_DE" })
			{
				Translations.ChangeLanguage(language);
				foreach (KeyValuePair<int, int> text in formatted)
					for (int value = 0; value < text.Value; value++)
						Assert.Contains("{" + value + "}", Translations.GetString(text.Key));
			}
		}
		finally
		{
			Translations.ChangeLanguage("en_US");
		}
	}
}
