/// <summary>
/// What the game knows of the logged-in player and of the current opponent.
/// </summary>
public static class MainSupport
{
	public static int userId;
	public static string playerNick = string.Empty;
	public static int playerRating;
	public static int opponentLevel;

	public static bool IsLoggedIn()
	{
		return userId != 0;
	}
}
