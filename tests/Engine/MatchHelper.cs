/*
 * Builds two-player hotseat matches on one fixed board layout and plays a side's turn through
 * PlayController: each creature in hand is played on the first node that passes the deployment
 * check and accepts it, then each creature on the board moves one step closer to the enemy
 * stronghold. Board starts such a match with seed 1 and adds creatures or hand cards directly.
 * Both keep a single current Game and PlayController.
 */
using System.Collections.Generic;
using System.Linq;
using GarbeRio.GameEngine;

/// <summary>
/// Builds matches as the game does and plays a side's turn through PlayController: deploy what
/// it can afford, then march every creature one step toward the enemy stronghold.
/// </summary>
public static class MatchHelper
{
	public const string Layout = "E0N0S2N0E0E0R1N0N0E0E0D0N0D0E0E0N0R2N0E0E0R1S1R1E0";

	public static Game NewHotseatGame(int seed)
	{
		// The static current match and controller are released first, so the new ones replace any
		// left by an earlier test.
		Game.Release();
		PlayController.Release();
		Game game = new Game(null, null, Game.GameType.LOCAL_HOTSEAT);
		game.RandomSeed = seed;
		PlayController play = new PlayController(game);
		game.PlayController = play;
		game.SetPlayerForID(new Player(Player.PLAYER_ID.P1, game, play), Player.PLAYER_ID.P1);
		game.SetPlayerForID(new Player(Player.PLAYER_ID.P2, game, play), Player.PLAYER_ID.P2);
		game.InitGrid(Layout);
		return game;
	}

	public static void PlayTurn(Game game)
	{
		Player.PLAYER_ID me = game.PlayerIDWithTurn;
		Player player = game.PlayerWithID(me);
		PlayController play = game.PlayController;
		// The hand is copied first, so cards leaving it during PlayCard do not change the
		// collection being enumerated.
		foreach (Card card in player.HandCards.cards.ToList())
		{
			Creature creature = card as Creature;
			if (creature == null)
				continue;
			foreach (Node node in game.Grid.GetAllNodes())
			{
				bool deployed;
				// Short-circuiting means PlayCard is only tried where the check passes; the first
				// success ends the search for this card.
				if (Customization.CanDeployToNode(me, creature, node, true) && play.PlayCard(me, creature, node, out deployed))
					break;
			}
		}
		Node target = game.PlayerWithID(Game.OpponentOfPlayerID(me)).Stronghold;
		foreach (Creature creature in game.Grid.GetCreaturesForPlayer(me))
		{
			if (creature.IsDestroyed || creature.HostNode == null)
				continue;
			List<Node> steps = game.Grid.AdjacentNodesTo(creature.HostNode)
				.Where(n => Customization.CanEnterNode(creature, n))
				.OrderBy(n => game.Grid.GetDistanceBetweenNodes(n, target)).ToList();
			// A creature moves only if strictly closer: from distance 3 to a best neighbour at 2
			// it moves, to one at 3 it stays.
			if (steps.Count > 0 && game.Grid.GetDistanceBetweenNodes(steps[0], target) < game.Grid.GetDistanceBetweenNodes(creature.HostNode, target))
				play.PlayCard(me, creature, steps[0], out bool deployed);
			// A finished game is left without ending the turn.
			if (game.IsGameOver)
				return;
		}
		play.EndTurn(me);
	}
}

/// <summary>
/// A started hotseat match on MatchHelper.Layout, with units put straight on the board.
/// Columns run 0-4 from the left, rows 0-4 from P2's stronghold (2,0) to P1's (2,4).
/// </summary>
public class Board
{
	public readonly Game Game;
	/// <summary>
	/// Each card made here takes the next id from 50 upward, so no two share one.
	/// </summary>
	private int nextId = 50;

	public Board()
	{
		TestSetup.LoadCards();
		Game = MatchHelper.NewHotseatGame(1);
		Game.InitGame();
	}

	public PlayController Play { get { return Game.PlayController; } }

	public Node At(int x, int y)
	{
		return Game.Grid.GetNode(x, y);
	}

	public Creature Place(int cardClass, Player.PLAYER_ID owner, int x, int y)
	{
		Creature creature = (Creature)CardManager.GetCopyOfCard(Game, cardClass, nextId++, owner);
		Play.DeployCreature(creature, At(x, y), owner, Customization.DEPLOYABLE_REASON.DEPLOYMENT_POINT);
		return creature;
	}

	public Card GiveCard(int cardClass, Player.PLAYER_ID owner)
	{
		Card card = CardManager.GetCopyOfCard(Game, cardClass, nextId++, owner);
		Game.PlayerWithID(owner).HandCards.Add(card);
		return card;
	}
}
