using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's words in the current language, by number. Each language is a text asset in the
/// Translations resources, named after its Languages member, with one string a line: the number,
/// a tab, and the text (\n stands for a line break). A number the language lacks falls back to
/// English.
/// </summary>
public static class Translations
{
	/// <summary>
	/// Strings the code names; their numbers are their places in the translation assets.
	/// </summary>
	public enum ID
	{
		Message_OpponentTurn = 3000,
		Message_Confirm_Forfeit,
		Message_Confirm_Forfeit_Tutorial,
		Message_Confirm_Quit,
		Message_QuitTutorial_TutorialSkipHint,
		Message_TimerWarning_Idle_LocalPlayer,
		Message_TimerWarning_Turn_LocalPlayer,
		Message_Activation_AllFriendlyNodes,
		Message_Activation_EnemyUnit,
		Message_Activation_FriendlyNode,
		Message_Activation_FriendlyUnit,
		Message_Activation_NeutralNode,
		Message_Activation_Resource,
		Message_Activation_Sacrifice,
		Message_Activation_SacrificeEmptyNode,
		Message_Activation_SacrificeToDoubleAttack,
		Message_Activation_SacrificeToMove,
		Target_Skill_AdjacentUnitNextToFriendlyUnit,
		Target_Skill_CreatureWithPowerOfOneOrLess,
		Label_Skill_ConstructBrickWall_Instructions,
		InGameNotification_EnemyHasDeployedInfo,
		InGameNotification_EnemyUsedCardAbility,
		GameResult_Forfeit,
		MatchFormat_Seconds,
		Button_DontSurrender,
		Button_NoQuitTutorial,
		Button_YesQuitTutorial,
		Music_On,
		Music_Off,
		Sound_On,
		Sound_Off
	}

	private const string LANGUAGE_KEY = "Language";
	private static Languages currentLanguage = Languages.en_US;
	private static Dictionary<int, string> strings;
	private static Dictionary<int, string> english;

	public static Languages CurrentLanguage
	{
		get { return currentLanguage; }
	}

	public static string GetString(int id)
	{
		string text;
		if (strings == null)
			Load(currentLanguage);
		if (strings.TryGetValue(id, out text) || english.TryGetValue(id, out text))
			return text;
		return string.Empty;
	}

	public static string GetString(ID id)
	{
		return GetString((int)id);
	}

	/// <summary>
	/// The string with its {0}, {1} ... filled in.
	/// </summary>
	public static string GetString(int id, params object[] args)
	{
		return string.Format(GetString(id), args);
	}

	public static string GetString(ID id, params object[] args)
	{
		return GetString((int)id, args);
	}

	/// <summary>
	/// Takes the language saved on this device, English when none is.
	/// </summary>
	public static void LoadSavedLanguage()
	{
		Languages saved;
		if (!Enum.TryParse(PlayerPrefs.GetString(LANGUAGE_KEY, Languages.en_US.ToString()), out saved))
			saved = Languages.en_US;
		Load(saved);
	}

	/// <summary>
	/// Changes the language to the one of that code and keeps the choice.
	/// </summary>
	public static void ChangeLanguage(string language)
	{
		Load((Languages)Enum.Parse(typeof(Languages), language));
		PlayerPrefs.SetString(LANGUAGE_KEY, language);
	}

	/// <summary>
	/// The name of a language in that language.
	/// </summary>
	public static string EnumToLanguage(Languages language)
	{
		switch (language)
		{
			case Languages.de_DE: return "Deutsch";
			case Languages.fr_FR: return "Français";
			case Languages.it_IT: return "Italiano";
			case Languages.es_ES: return "Español";
			case Languages.zh_CN: return "中文";
			default: return "English";
		}
	}

	private static void Load(Languages language)
	{
		english = Read(Languages.en_US);
		strings = language == Languages.en_US ? english : Read(language);
		currentLanguage = language;
	}

	private static Dictionary<int, string> Read(Languages language)
	{
		Dictionary<int, string> table = new Dictionary<int, string>();
		TextAsset asset = Resources.Load("Translations/" + language) as TextAsset;
		if (asset == null)
			return table;
		foreach (string line in asset.text.Split('\n'))
		{
			int tab = line.IndexOf('\t');
			int id;
			if (tab > 0 && int.TryParse(line.Substring(0, tab), out id))
				table[id] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
		return table;
	}
}
