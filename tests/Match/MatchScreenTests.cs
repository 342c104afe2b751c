using System.Linq;
using GarbeRio.GameEngine;
using UnityEngine;
using Xunit;

public class MatchScreenTests
{
	/// <summary>
	/// From the start, offline, to the match of a single-player game against the opponent of the
	/// given place in the lobby.
	/// </summary>
	public static void StartSinglePlayerMatch(int opponent)
	{
		HostHelper.NewInstall();
		HostHelper.Boot();
		HostHelper.GoTo(STATES.LoginScreen);
		LoginMenu.StartOfflineMode();
		Host.GameHost.Run(0.5f);
		FromMainMenuToMatch(opponent);
	}

	/// <summary>
	/// From the main menu to the match of a single-player game with the first deck.
	/// </summary>
	public static void FromMainMenuToMatch(int opponent)
	{
		HostHelper.Expect(STATES.PlayMenu, "PlayMenuScreen");
		HostHelper.Expect(STATES.SinglePlayerLobby, "OfflineGame");
		HostHelper.Expect(STATES.DeckSelection, "send SinglePlayerLobbyMenu Choose " + opponent);
		HostHelper.Expect(STATES.MainGame, "send DeckSelection Choose 0");
		Host.GameHost.Run(2f);
	}

	/// <summary>
	/// The unit cards on the board's nodes.
	/// </summary>
	public static IfMiniCard[] BoardUnits()
	{
		Transform[] nodes = Object.FindObjectsOfType<IfNode>().Select(n => n.transform).ToArray();
		return Object.FindObjectsOfType<IfMiniCard>().Where(c => nodes.Contains(c.transform.parent)).ToArray();
	}

	/// <summary>
	/// The player's turn through the screen: each unit in hand is tapped and then each node until
	/// one takes it, then the turn is ended and the AI plays.
	/// </summary>
	public static void PlayTurn()
	{
		Game game = Game.Instance;
		foreach (IfMainGameCard card in Object.FindObjectsOfType<IfMainGameCard>().Where(c => !(c is IfMiniCard) && c.Card is Creature && c.Card.Owner == game.LocalPlayerID).ToArray())
		{
			foreach (IfNode node in Object.FindObjectsOfType<IfNode>())
			{
				HostHelper.Do("send " + card.gameObject.name + " Press", 0.1f);
				HostHelper.Do("send " + node.gameObject.name + " Press", 0.1f);
				if ((card.Card as Creature).HostNode != null)
					break;
			}
		}
		HostHelper.Do("send MainGameUIController EndTurn");
		for (int i = 0; i < 300 && game.PlayerIDWithTurn != game.LocalPlayerID && !game.IsGameOver; i++)
		{
			Host.GameHost.Run(1f);
			// The AI waits while the player looks at an action it has just used.
			if (MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW)
				HostHelper.Do("send ZoomedCardView Dismiss");
		}
		Assert.True(game.PlayerIDWithTurn == game.LocalPlayerID || game.IsGameOver, "the AI's turn did not end: " + MainGameUIController.Instance.UIMode + ", fight " + MainGameUIController.Instance.OngoingFight);
	}

	[Fact]
	public void APlayerDeploysThroughTheScreenTheAIAnswersAndAForfeitEndsTheMatch()
	{
		StartSinglePlayerMatch(1);
		Game game = Game.Instance;
		Assert.Equal(game.LocalPlayerID, game.PlayerIDWithTurn);
		Assert.Equal(game.Grid.GetAllNodesWithCondition(n => n.GetPersistentStats().outOfGame != true).Count, Object.FindObjectsOfType<IfNode>().Length);

		int deployed = 0, aiDeployed = 0;
		game.PlayController.CreatureDeployed += (id, card) => { if (id == game.LocalPlayerID) deployed++; else aiDeployed++; };
		for (int turn = 0; turn < 2 && !game.IsGameOver; turn++)
			PlayTurn();
		Assert.True(deployed > 0);
		Assert.True(aiDeployed > 0);
		Assert.True(game.TurnNumber >= 5);
		Host.GameHost.Run(2f);
		IfMiniCard[] units = BoardUnits();
		Assert.All(game.Grid.GetAllCreatures(), creature => Assert.Contains(units, unit => unit.Card == creature));

		HostHelper.Do("send MainGameUIController Forfeit");
		HostHelper.Do("send SimplePopup Yes", 3f);
		Assert.True(game.IsGameOver);
		Assert.Equal(MainGameUIController.UI_MODE.GAME_OVER, MainGameUIController.Instance.UIMode);
		Assert.Equal(false, SinglePlayerGame.Instance.gameWon);
		Assert.StartsWith("SORRY, YOU LOST THIS MATCH - YOU FORFEITED", Object.FindObjectOfType<ResultScreen>().text);
		HostHelper.Expect(STATES.PlayMenu, "GameOver");
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void InputWaitsForTheTurnStartOnlyOwnUnitsDragAndTheScreenReportsAWin()
	{
		StartSinglePlayerMatch(0);
		Game game = Game.Instance;
		PlayTurn();
		IfMainGameCard card = Object.FindObjectsOfType<IfMainGameCard>().First(c => !(c is IfMiniCard) && c.Card.Owner == game.LocalPlayerID);
		MainGameUIController.Instance.TurnChangedHandler(game.LocalPlayerID);
		card.GetComponent<UIButton>().Press();
		Assert.Null(MainGameUIController.Instance.SelectedCard());
		Host.GameHost.Run(1.5f);
		card.GetComponent<UIButton>().Press();
		Assert.Equal(card.Card, MainGameUIController.Instance.SelectedCard());

		IfMiniCard[] units = BoardUnits();
		Assert.Contains(units, u => u.Card.Owner != game.LocalPlayerID);
		foreach (IfMiniCard unit in units)
			Assert.Equal(unit.Card.Owner == game.LocalPlayerID, unit.GetComponent<UIButton>().isDraggable);

		PlayController.Instance.Forfeit(game.OpposingPlayer.PlayerID);
		Host.GameHost.Run(3f);
		Assert.StartsWith("NICELY PLAYED... YOU WIN! - OPPONENT FORFEITED", Object.FindObjectOfType<ResultScreen>().text);
		Assert.Equal(true, SinglePlayerGame.Instance.gameWon);
	}
}
