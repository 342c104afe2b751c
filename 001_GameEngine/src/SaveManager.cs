/*
 * Wraps PlayerPrefs with one getter and setter for each key. Booleans are stored as 1 or 0,
 * tutorial lists as comma-joined ints, decks as JSON and times as invariant-culture text. Each
 * getter supplies its own default for a missing key, so defaults differ by setting: tips, online
 * AI and both reminders start on, and the rest start off.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

/// <summary>
/// The settings the game keeps on the device between runs, in PlayerPrefs.
/// </summary>
public static class SaveManager
{
	private const string ACCOUNT = "LoginAccount";
	private const string PASSWORD = "LoginPassword";
	private const string REMEMBER_ME = "LoginRememberMe";
	private const string USER_NAME = "UserName";
	private const string LOGGED_OUT = "LoggedOut";
	private const string PASSWORD_SET = "PasswordSet";
	private const string LAST_CHOSEN_DECK = "LastChosenDeck";
	private const string SAVED_DECK = "SavedDeck";
	private const string SHOW_TIPS = "ShowTips";
	private const string RECORD_MATCHES = "RecordMatches";
	private const string ADVANCED_AI = "UseAdvancedAI";
	private const string ONLINE_AI = "UseOnlineAI";
	private const string EMAIL_REMINDER = "EmailReminder";
	private const string REGISTER_REMINDER = "RegisterReminder";
	private const string ASK_GAMESLOAD_CODE = "AskGamesloadCode";
	private const string LAST_READ_MESSAGES = "LastReadMessages";
	private const string TUTORIALS_DONE = "TutorialsDone";

	private static bool GetBool(string key, bool defaultValue)
	{
		// Only a stored 1 reads as true, and any other int reads as false. A missing key returns
		// the default written as 1 or 0, so the default comes back unchanged.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	private static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	/// <summary>
	/// Nothing has been saved yet: no account has logged in on this device and no tutorial was
	/// played.
	/// </summary>
	public static bool IsFreshInstall()
	{
		// CleanLoginInfo removes the password and remember-me keys but keeps the account, so
		// logging out does not make the device fresh again.
		return !PlayerPrefs.HasKey(ACCOUNT) && !PlayerPrefs.HasKey(TUTORIALS_DONE);
	}

	public static List<TutorialManager.TutorialProgress> GetTutorialsDone()
	{
		List<TutorialManager.TutorialProgress> done = new List<TutorialManager.TutorialProgress>();
		// Empty entries are skipped, so an unset key gives an empty list. A non-number entry makes
		// int.Parse throw a FormatException. Example: "0,2,5" gives the progress values 0, 2 and
		// 5.
		foreach (string tutorial in PlayerPrefs.GetString(TUTORIALS_DONE, string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			done.Add((TutorialManager.TutorialProgress)int.Parse(tutorial));
		return done;
	}

	public static void SetTutorialsDone(List<TutorialManager.TutorialProgress> done)
	{
		// Stored as the enum's int values joined by commas, which is the format GetTutorialsDone
		// parses back.
		PlayerPrefs.SetString(TUTORIALS_DONE, string.Join(",", done.ConvertAll(t => ((int)t).ToString())));
	}

	public static void SetLoginInformation(string account, string password)
	{
		PlayerPrefs.SetString(ACCOUNT, account);
		PlayerPrefs.SetString(PASSWORD, password);
	}

	public static string GetLoginAccount()
	{
		return PlayerPrefs.GetString(ACCOUNT, string.Empty);
	}

	public static string GetLoginPassword()
	{
		return PlayerPrefs.GetString(PASSWORD, string.Empty);
	}

	public static bool GetLoginRememberMe()
	{
		return GetBool(REMEMBER_ME, false);
	}

	public static void SetLoginRememberMe(bool rememberMe)
	{
		SetBool(REMEMBER_ME, rememberMe);
	}

	public static void CleanLoginInfo()
	{
		PlayerPrefs.DeleteKey(PASSWORD);
		PlayerPrefs.DeleteKey(REMEMBER_ME);
	}

	public static void SetUserName(string userName)
	{
		PlayerPrefs.SetString(USER_NAME, userName);
	}

	public static bool LoggedOut
	{
		get { return GetBool(LOGGED_OUT, false); }
		set { SetBool(LOGGED_OUT, value); }
	}

	public static bool GetPasswordSet()
	{
		return GetBool(PASSWORD_SET, false);
	}

	public static void SetPasswordSet(bool passwordSet)
	{
		SetBool(PASSWORD_SET, passwordSet);
	}

	public static int GetLastChosenDeck()
	{
		// -1 means no deck was chosen, and MessageCreator._InitPlayer sends this value as the deck
		// id.
		return PlayerPrefs.GetInt(LAST_CHOSEN_DECK, -1);
	}

	public static void SetLastChosenDeck(int slot)
	{
		PlayerPrefs.SetInt(LAST_CHOSEN_DECK, slot);
	}

	/// <summary>
	/// Keeps a copy of a deck given to the player on this device.
	/// </summary>
	public static void SaveDeck(DeckData deck)
	{
		// IncludeFields makes System.Text.Json write public fields as well; without it, only
		// properties would be saved.
		PlayerPrefs.SetString(SAVED_DECK, JsonSerializer.Serialize(deck, new JsonSerializerOptions { IncludeFields = true }));
	}

	public static bool GetShowTips()
	{
		return GetBool(SHOW_TIPS, true);
	}

	public static void SetShowTips(bool showTips)
	{
		SetBool(SHOW_TIPS, showTips);
	}

	public static bool GetRecordMatches()
	{
		return GetBool(RECORD_MATCHES, false);
	}

	public static void SetRecordMatches(bool recordMatches)
	{
		SetBool(RECORD_MATCHES, recordMatches);
	}

	public static bool GetUseAdvancedAI()
	{
		return GetBool(ADVANCED_AI, false);
	}

	public static void SetUseAdvancedAI(bool useAdvancedAI)
	{
		SetBool(ADVANCED_AI, useAdvancedAI);
	}

	public static bool UseOnlineAI
	{
		// On until set otherwise.
		get { return GetBool(ONLINE_AI, true); }
		set { SetBool(ONLINE_AI, value); }
	}

	public static bool GetEmailReminder()
	{
		return GetBool(EMAIL_REMINDER, true);
	}

	public static void SetEmailReminder(bool remind)
	{
		SetBool(EMAIL_REMINDER, remind);
	}

	public static bool GetRegisterReminder()
	{
		return GetBool(REGISTER_REMINDER, true);
	}

	public static void SetRegisterReminder(bool remind)
	{
		SetBool(REGISTER_REMINDER, remind);
	}

	public static void SetAskGamesloadCode(bool ask)
	{
		SetBool(ASK_GAMESLOAD_CODE, ask);
	}

	/// <summary>
	/// When the news were last read, as text; the start of time when they never were.
	/// </summary>
	public static string LoadLastReadMessages()
	{
		// Both this default and SaveLastReadMessagesTime use the invariant culture, so the text
		// must also be parsed with the invariant culture.
		return PlayerPrefs.GetString(LAST_READ_MESSAGES, DateTime.MinValue.ToString(CultureInfo.InvariantCulture));
	}

	public static void SaveLastReadMessagesTime(DateTime time)
	{
		PlayerPrefs.SetString(LAST_READ_MESSAGES, time.ToString(CultureInfo.InvariantCulture));
	}
}
