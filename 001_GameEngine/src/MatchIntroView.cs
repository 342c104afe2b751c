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
		Debug.Log("Match: " + text);
		// A match against another player brings in the sides before its board is made.
		Invoke("PrintBoard", 0f);
	}

	private void PrintBoard()
	{
		Debug.Log(GarbeRio.GameEngine.Game.Instance.Grid.ToString());
	}
}
