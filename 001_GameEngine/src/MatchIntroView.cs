using UnityEngine;

/// <summary>
/// The view that brings in the two sides at the start of a match, over the board (a row of
/// nodes a line, from row 0: 1 and 2 where each player deploys, _ off the board).
/// </summary>
public class MatchIntroView : MonoBehaviour
{
	public string text;

	/// <summary>
	/// The figures are ratings, or levels in a single-player game.
	/// </summary>
	public void BringIn(int heroClass, string name, int figure, int opponentHeroClass, string opponentName, int opponentFigure, bool singlePlayer)
	{
		text = name + " (" + figure + ") - " + opponentName + " (" + opponentFigure + ")";
		Debug.Log("Match: " + text + "\n" + GarbeRio.GameEngine.Game.Instance.Grid);
	}
}
