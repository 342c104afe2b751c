using System.Collections;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The player's experience and level by SPConfig's rules. The server keeps the experience of a
/// logged-in player and deals a set of reward cards for every level reached; the level-up view
/// shows the sets not yet accepted, one after the other.
/// </summary>
public class XPManager
{
	private static XPManager instance;

	public int Experience;
	public int? XPGained;
	public float multiplier = 1f;
	public bool waitingForRewardResults;
	private List<RewardCards> pendingRewards = new List<RewardCards>();

	public static XPManager Instance
	{
		get
		{
			if (instance == null)
				instance = new XPManager();
			return instance;
		}
	}

	public int currentLevel
	{
		get { return SPConfig.GetLevelWithXP(Experience); }
	}

	/// <summary>
	/// Forgets the player's experience, as a logout does.
	/// </summary>
	public static void CleanXPManager()
	{
		instance = null;
	}

	/// <summary>
	/// The experience of a finished match; the server adds it for a logged-in player.
	/// </summary>
	public static void _GainedXP(int xp)
	{
		Instance.XPGained = xp;
		if (MainSupport.IsLoggedIn())
			MessageCreator._GainedXP(null, xp);
		else
			Instance.Experience += xp;
	}

	public void FinishedOnlineMatch(int opponentLevel, bool won, Game.VictoryType victoryType)
	{
		_GainedXP(MatchXP(opponentLevel, won, victoryType));
	}

	public void FinishedFriendMatch(int opponentLevel, bool won, Game.VictoryType victoryType)
	{
		_GainedXP(MatchXP(opponentLevel, won, victoryType) / 2);
	}

	private static int MatchXP(int opponentLevel, bool won, Game.VictoryType victoryType)
	{
		if (won)
			return SPConfig.XpFromWinning(Mathf.Max(1, opponentLevel));
		return victoryType == Game.VictoryType.Forfeit ? SPConfig.SP_XP_POINTS_FOR_FORFEIT : SPConfig.SP_XP_POINTS_FOR_DEFEAT;
	}

	/// <summary>
	/// Takes the player's experience and reward sets from the server; a set not yet accepted
	/// opens the level-up view.
	/// </summary>
	public IEnumerator Refresh()
	{
		waitingForRewardResults = true;
		MessageCreator._GetUserInfoAndCards((error, userInfo, pool, decks, _, _, _, _, _, rewards, _, _, _, _, _) =>
		{
			if (error == null)
			{
				Experience = userInfo.SPexperience;
				pendingRewards = rewards ?? new List<RewardCards>();
			}
			waitingForRewardResults = false;
		});
		while (waitingForRewardResults)
			yield return null;
		ShowNextRewards();
	}

	private void ShowNextRewards()
	{
		if (pendingRewards.Count == 0 || Object.FindObjectOfType<LevelUpView>() != null)
			return;
		GameObject view = Object.Instantiate(Resources.Load("Support/LevelUpView")) as GameObject;
		view.GetComponent<LevelUpView>().InitRewards(pendingRewards[0]);
	}

	/// <summary>
	/// A card of the set shown was unlocked or redrawn.
	/// </summary>
	public void ReplaceRewardCards(RewardCards rewardCards)
	{
		int index = pendingRewards.FindIndex(r => r.level == rewardCards.level);
		if (index >= 0)
			pendingRewards[index] = rewardCards;
	}

	/// <summary>
	/// The set shown was accepted; the next one, if any, is shown.
	/// </summary>
	public void RewardsClaimed()
	{
		if (pendingRewards.Count > 0)
			pendingRewards.RemoveAt(0);
		ShowNextRewards();
	}
}
