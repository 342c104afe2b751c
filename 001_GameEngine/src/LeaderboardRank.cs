/// <summary>
/// The player's standing on the leaderboard, as the server counts it.
/// </summary>
public enum LeaderboardRank
{
	None,
	Novice,
	Adept,
	Cabalist
}
