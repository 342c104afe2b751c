using GarbeRio.GameEngine;

/// <summary>
/// The scripted opponent of the first three tutorial games.
/// </summary>
public class TutorialOpponent : Player
{
	public bool showTutorialText;

	public TutorialOpponent(PLAYER_ID id, Game aGame, PlayController aPlayController) : base(id, aGame, aPlayController)
	{
	}

	public static TutorialOpponent Instance
	{
		get
		{
			if (Game.Instance == null)
				return null;
			foreach (Player player in Game.Instance.Players)
			{
				if (player is TutorialOpponent)
					return player as TutorialOpponent;
			}
			return null;
		}
	}

	public void BeginTurn()
	{
	}

	public bool MakeMove()
	{
		return true;
	}
}
