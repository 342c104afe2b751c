using UnityEngine;

/// <summary>
/// The result of a match: who won and why, the rating and rank changes, and the experience.
/// </summary>
public class ResultScreen : MonoBehaviour
{
	public string text;
	public int xpGained;
	public bool leveledUp;

	public void BringIn(int result, int reason, bool won, int ratingChange, int rankChange, int opponentRank, int opponentRatingChange, int opponentRankChange, int xp, bool leveledUp)
	{
		Show(result, reason, xp, leveledUp, " rating " + ratingChange + " rank " + rankChange);
	}

	/// <summary>
	/// Without rating figures: a single-player or friend match.
	/// </summary>
	public void BringIn(int result, int reason, bool won, bool heroScore, bool playerScore, int xp, bool leveledUp)
	{
		Show(result, reason, xp, leveledUp, string.Empty);
	}

	private void Show(int result, int reason, int xp, bool leveledUp, string figures)
	{
		xpGained = xp;
		this.leveledUp = leveledUp;
		text = Translations.GetString(result) + " - " + Translations.GetString(reason) + figures + " XP " + xp + (leveledUp ? " LEVEL UP" : string.Empty);
		Debug.Log("Result: " + text);
	}
}
