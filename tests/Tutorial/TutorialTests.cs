/*
 * Plays the tutorial games through the running client as a player would. Said reads the tutorial
 * bird's current text, and Play starts a game from the tutorial screen. FollowSteps does one thing
 * per pass: it taps when the tutorial waits, lets the opponent's turn run, or deploys, advances or
 * ends the turn. Deploy, Advance and Press act by sending press commands to scene objects named
 * after cards and grid indices. TutorialProgressRuleTests uses a server started for each test and
 * checks which game comes next and what the server records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using GarbeRio.GameEngine;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	public static string Said()
	{
		return UnityEngine.Object.FindObjectOfType<TutorialBird>().text;
	}

	/// <summary>
	/// From the tutorial screen into the named tutorial game, or the one the screen offers.
	/// </summary>
	public static Game Play(string tutorial = null)
	{
		// A named tutorial is appended as an argument of the Play command; the host then runs
		// three more seconds before Game.Instance is read.
		HostHelper.Expect(STATES.MainGame, "send TutorialScreen Play" + (tutorial == null ? "" : " " + tutorial), 3f);
		Host.GameHost.Run(3f);
		return Game.Instance;
	}

	/// <summary>
	/// The player does what each step asks: taps its text, deploys the first unit that can be,
	/// moves a unit a node toward the enemy stronghold, or ends the turn; after the steps the
	/// player goes on that way until the game is over. Returns what the tutorial said.
	/// </summary>
	public static List<string> FollowSteps(Game game)
	{
		List<string> said = new List<string>();
		// Capped at 100 passes so a step that never moves on cannot hang the test.
		for (int i = 0; i < 100 && !game.IsGameOver; i++)
		{
			// A text is recorded only when it differs from the last one, so a step read on several
			// passes counts once.
			if (said.LastOrDefault() != Said())
				said.Add(Said());
			// A waiting step is tapped before any move is tried; on the opponent's turn the host
			// is just run.
			if (TutorialUIController.WaitForUserInput)
				HostHelper.Do("send MainGameUIController NextTutorialTurnPart", 1f);
			else if (game.PlayerIDWithTurn != game.LocalPlayerID)
				Host.GameHost.Run(1f);
			else if (!Deploy(game) && !Advance(game))
				HostHelper.Do("send MainGameUIController EndTurn", 1f);
		}
		// Added without the duplicate check, so the final message is always last.
		said.Add(Said());
		return said;
	}

	public static bool Deploy(Game game)
	{
		// Only full hand cards count: mini cards are skipped, and the card must be a creature
		// owned by the local player.
		foreach (IfMainGameCard card in UnityEngine.Object.FindObjectsOfType<IfMainGameCard>().Where(c => !(c is IfMiniCard) && c.Card is Creature && c.Card.Owner == game.LocalPlayerID))
		{
			// Takes the first node where the card is playable from hand and may be deployed; the
			// hand check does not depend on the node but is repeated for each one.
			Node node = game.Grid.GetAllNodes().FirstOrDefault(n => Customization.CanHandCardBePlayed(game, card.Card, game.LocalPlayerID) && Customization.CanDeployToNode(game.LocalPlayerID, card.Card as Creature, n, true));
			if (node != null)
				return Press(game, card.gameObject.name, node);
		}
		return false;
	}

	private static bool Advance(Game game)
	{
		foreach (Creature creature in game.Grid.GetCreaturesForPlayer(game.LocalPlayerID))
		{
			int x, y;
			game.Grid.GetIndexFromReference(creature.HostNode, out x, out y);
			// The node at y - 1 is the one ahead; off the grid GetNode gives null, which the next
			// check rejects.
			Node ahead = game.Grid.GetNode(x, y - 1);
			// The node ahead must be enterable and either empty or held by a card not the player's
			// own.
			if (ahead != null && Customization.CanEnterNode(creature, ahead) && (ahead.Card == null || ahead.Card.Owner != game.LocalPlayerID))
			{
				Node from = creature.HostNode;
				Press(game, "Card" + creature.CardID, ahead);
				// Press always returns true, so success is judged by the creature leaving its node
				// or the game ending; otherwise the next creature is tried.
				if (creature.HostNode != from || game.IsGameOver)
					return true;
			}
		}
		return false;
	}

	public static bool Press(Game game, string card, Node node)
	{
		int x, y;
		game.Grid.GetIndexFromReference(node, out x, out y);
		// The card press selects it, then the node press, named by grid indices such as Node2,3,
		// acts on that selection.
		HostHelper.Do("send " + card + " Press", 0.2f);
		HostHelper.Do("send Node" + x + "," + y + " Press", 3f);
		return true;
	}

	[Fact]
	public void AFreshInstallPlaysTheFirstRulesGameAsItsStepsLeadAndGoesOnToTheNext()
	{
		HostHelper.NewInstall();
		HostHelper.Boot();
		HostHelper.Expect(STATES.Tutorial, "Default");
		Game game = Play();
		Assert.IsType<TutorialOpponent>(game.OpposingPlayer);
		Assert.Equal(TutorialManager.TutorialProgress.RULES_1, TutorialManager.Instance.CurrentTutorial);

		HostHelper.Do("send MainGameUIController NextTutorialTurnPart", 1f);
		// The step that asks for a unit on the board waits for one; a tap does not pass it.
		string deployStep = Said();
		HostHelper.Do("send MainGameUIController NextTutorialTurnPart", 1f);
		Assert.Equal(deployStep, Said());

		List<string> said = FollowSteps(game);
		// The step texts, looked up in the current language, must appear in this order; other
		// texts are filtered out of what was said first.
		int[] steps = { 4201, 4202, 4206, 4203, 4204, 4207, 4205, 4230 };
		Assert.Equal(steps.Select(id => Translations.GetString(id)), said.Where(s => steps.Any(id => Translations.GetString(id) == s)));
		Assert.True(TutorialManager.playerWon);

		// After the win, the tap returns to the tutorial screen with RULES_2 current and RULES_1
		// recorded as done.
		HostHelper.Do("send MainGameUIController NextTutorialTurnPart", 3f);
		Assert.Equal(STATES.Tutorial, StateMachine.currentState);
		Assert.Equal(TutorialManager.TutorialProgress.RULES_2, TutorialManager.Instance.CurrentTutorial);
		Assert.Contains(TutorialManager.TutorialProgress.RULES_1, SaveManager.GetTutorialsDone());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheFourthGameWonByDominationGoesOnWithATapAndTheFifthStartsWithABuiltInDeck()
	{
		HostHelper.NewInstall();
		HostHelper.Boot();
		HostHelper.Expect(STATES.Tutorial, "Default");
		Game game = Play("AI_STARTER");
		// The player's stronghold pays the last domination point as the player's next turn begins.
		game.LocalPlayer.PlayerStats.domination = GameConstants.DOMINATION_POINTS_TO_WIN - 1;
		MatchScreenTests.PlayTurn();
		Assert.True(game.IsGameOver);
		Assert.True(TutorialManager.playerWon);
		Assert.Equal(Translations.GetString(4230), Said());
		HostHelper.Do("send MainGameUIController NextTutorialTurnPart", 3f);
		Assert.Equal(STATES.Tutorial, StateMachine.currentState);

		game = Play("AI_CUSTOM");
		Assert.IsType<AIOpponent>(game.OpposingPlayer);
		Assert.Equal(TutorialManager.TutorialProgress.AI_CUSTOM, TutorialManager.Instance.CurrentTutorial);
		// Forfeiting with the opponent's id ends the game as the local player's win.
		PlayController.Instance.Forfeit(game.OpposingPlayer.PlayerID);
		Host.GameHost.Run(3f);
		HostHelper.Do("send MainGameUIController NextTutorialTurnPart", 3f);
		Assert.Equal(STATES.Tutorial, StateMachine.currentState);
		Assert.Empty(Engine.Exceptions);
	}
}

public class TutorialProgressRuleTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test and disposes it afterwards, so every test gets
	/// its own server.
	/// </summary>
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	/// <summary>
	/// A new player logged in, on the tutorial screen.
	/// </summary>
	private void LoggedIn(string name)
	{
		AccountHelper.ToLoginScreen();
		AccountHelper.LogIn(name, "secret1", true);
		Assert.Equal(STATES.Tutorial, StateMachine.currentState);
		Assert.Equal(TutorialManager.TutorialProgress.FIRST_SCREEN, TutorialManager.Instance.CurrentTutorial);
	}

	[Fact]
	public void ALostGameIsPlayedAgainAndAWonOneFromTheHelpMenuIsReportedAndGoesBackThere()
	{
		LoggedIn("tia");
		Game game = TutorialTests.Play();
		Assert.Equal(TutorialManager.TutorialProgress.RULES_1, TutorialManager.Instance.CurrentTutorial);
		// Forfeiting as the local player loses; the same game stays current and nothing is
		// recorded as done.
		PlayController.Instance.Forfeit(game.LocalPlayerID);
		Host.GameHost.Run(3f);
		Assert.Equal(Translations.GetString(4231), TutorialTests.Said());
		HostHelper.Do("send MainGameUIController NextTutorialTurnPart", 3f);
		Assert.Equal(STATES.Tutorial, StateMachine.currentState);
		Assert.Equal(TutorialManager.TutorialProgress.RULES_1, TutorialManager.Instance.CurrentTutorial);
		Assert.Empty(TutorialManager.Instance.TutorialsDone);

		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		HostHelper.Expect(STATES.PlayMenu, "PlayMenuScreen");
		HostHelper.Expect(STATES.HelpMenu, "HelpMenu");
		HostHelper.Expect(STATES.Tutorial, "TutorialScreen");
		// Reached from the help menu, a later game can be chosen directly.
		game = TutorialTests.Play("RULES_3");
		Assert.Equal(TutorialManager.TutorialProgress.RULES_3, TutorialManager.Instance.CurrentTutorial);
		PlayController.Instance.Forfeit(game.OpposingPlayer.PlayerID);
		Host.GameHost.Run(3f);
		Assert.Equal(Translations.GetString(4230), TutorialTests.Said());
		HostHelper.Do("send MainGameUIController NextTutorialTurnPart", 3f);
		// A game won from the help menu returns there, clears the current tutorial, and reports
		// only that game to the server.
		Assert.Equal(STATES.HelpMenu, StateMachine.currentState);
		Assert.Equal(TutorialManager.TutorialProgress.UNDONE, TutorialManager.Instance.CurrentTutorial);
		Assert.Equal(new[] { (int)TutorialManager.TutorialProgress.RULES_3 }, ShopTests.AccountOf(server, "tia").tutorialsDone);
		// The next game offered is still the first one not done.
		Assert.Equal(TutorialManager.TutorialProgress.RULES_1, TutorialManager.Instance.GetNextIncompleteTutorial());
	}

	[Fact]
	public void SkippingFromTheForfeitMenuMarksEveryGameDoneAndTellsTheServer()
	{
		LoggedIn("sam");
		TutorialTests.Play();
		// Confirming the forfeit popup in a tutorial skips the whole tutorial: progress becomes
		// DONE and the server records a skip but no finished game.
		HostHelper.Do("send MainGameUIController Forfeit");
		HostHelper.Do("send SimplePopup Yes", 3f);
		Assert.Equal(STATES.Tutorial, StateMachine.currentState);
		Assert.Equal(TutorialManager.TutorialProgress.DONE, TutorialManager.Instance.CurrentTutorial);
		Assert.Equal(TutorialManager.TutorialProgress.DONE, TutorialManager.Instance.GetNextIncompleteTutorial());
		Assert.True(MainSupport.userSkippedTutorial);
		Assert.True(ShopTests.AccountOf(server, "sam").skippedTutorial);
		Assert.Empty(ShopTests.AccountOf(server, "sam").tutorialsDone);
	}
}
