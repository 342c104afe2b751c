/*
 * Keeps the logged-in player's identity, counters and flags in static fields.
 * UserInformationReceiver fills them in one go from the login download, and other code reads them;
 * the friends overlay, for example, reads userId and playerNick. A userId of zero means no one is
 * logged in, and Clear returns to that state.
 */
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

/// <summary>
/// What the game knows of the logged-in player and of the current opponent.
/// </summary>
public static class MainSupport
{
	public static int userId;
	public static string accountName = string.Empty;
	public static string playerNick = string.Empty;
	public static int playerRating;
	public static int opponentLevel;
	public static string facebook_id;
	public static LeaderboardRank userLeaderboardRank;
	public static List<RewardCards> rewardCards = new List<RewardCards>();
	public static int rankedMatches;
	public static int friendMatches;
	public static bool defaultDeckChosen;
	public static bool boosterChosen;
	public static bool userSkippedTutorial;
	public static int ongoingDuel;
	public static bool canMakePayments = true;
	public static bool offlinePopupShown;
	public static bool emailPopupShown;
	public static bool registerPopupShown;

	public static int UserId { get { return userId; } }
	public static string AccountName { get { return accountName; } }
	public static string PlayerNick { get { return playerNick; } }
	public static LeaderboardRank UserLeaderboardRank { get { return userLeaderboardRank; } }
	public static int InfluenceSpent { get; set; }

	public static bool IsLoggedIn()
	{
		// Zero is both the field's default and what Clear writes, so it stands for logged out.
		return userId != 0;
	}

	/// <summary>
	/// The player as a side of a match.
	/// </summary>
	public static InitPlayerData MyData
	{
		get
		{
			// Built anew on each read, with the level taken from XPManager at that moment.
			return new InitPlayerData { name = playerNick, level = XPManager.Instance.currentLevel, rating = playerRating };
		}
	}

	/// <summary>
	/// Takes the user information that login downloads.
	/// </summary>
	public static void UserInformationReceiver(string error, UserInformation userInfo, List<RewardCards> rewards, int ranked, int friends, int influenceSpent)
	{
		// On error every field keeps its previous value.
		if (error != null)
			return;
		userId = userInfo.userId;
		accountName = userInfo.email;
		playerNick = userInfo.username;
		// Any fraction is dropped toward zero, so 1523.8 becomes 1523.
		playerRating = (int)userInfo.rating;
		facebook_id = userInfo.facebookId;
		userLeaderboardRank = (LeaderboardRank)userInfo.leaderboardRank;
		// A null list becomes an empty one, so readers can iterate without a null check.
		rewardCards = rewards ?? new List<RewardCards>();
		rankedMatches = ranked;
		friendMatches = friends;
		InfluenceSpent = influenceSpent;
		XPManager.Instance.Experience = userInfo.SPexperience;
		SaveManager.SetPasswordSet(userInfo.isPasswordSetByUser);
	}

	/// <summary>
	/// Forgets the player, as a logout does.
	/// </summary>
	public static void Clear()
	{
		// Only these four are reset. Reward cards, match counts and the other fields keep their
		// values until the next login fills them.
		userId = 0;
		accountName = string.Empty;
		playerNick = string.Empty;
		playerRating = 0;
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
}
