/*
 * Checks each way a game ends (domination points, entering the enemy stronghold, forfeit) and node
 * income. Results subscribes to GameOverEvent and records every event as "winner victory", so a
 * test can assert both how the game ended and that it ended only once.
 */
using System.Collections.Generic;
using GarbeRio.GameEngine;
using Xunit;

public class VictoryTests
{
	const Player.PLAYER_ID P1 = Player.PLAYER_ID.P1, P2 = Player.PLAYER_ID.P2;

	/// <summary>
	/// The handler fills the returned list as events arrive, so a test must call this before the
	/// action it checks.
	/// </summary>
	private static List<string> Results(Board board)
	{
		List<string> results = new List<string>();
		board.Game.GameOverEvent += (winner, victory, type) => results.Add(winner + " " + victory);
		return results;
	}

	[Fact]
	public void DominationPointsWinOnceTheyReachTheTarget()
	{
		Board board = new Board();
		List<string> results = Results(board);
		Player player = board.Game.PlayerWithID(P2);

		player.ApplyPlayerEffect(Customization.CreateResourceChange(0, GameConstants.DOMINATION_POINTS_TO_WIN - 1), null);
		Assert.Empty(results);
		player.ApplyPlayerEffect(Customization.CreateResourceChange(0, 1), null);
		// The first of these two points reaches the target and the second goes past it, yet only
		// one game-over entry is recorded.
		player.ApplyPlayerEffect(Customization.CreateResourceChange(0, 1), null);

		Assert.Equal(new[] { "P2 Domination" }, results);
	}

	[Fact]
	public void EnteringTheEnemyStrongholdConquersIt()
	{
		Board board = new Board();
		List<string> results = Results(board);
		Creature militia = board.Place(11, P1, 2, 1);

		board.Play.MoveCreature(P1, militia, board.At(2, 0));

		Assert.Equal(new[] { "P1 Conquer" }, results);
		Assert.Equal(Node.NodeOwner.P1, Customization.NodeOwner(board.At(2, 0)));
	}

	[Fact]
	public void AUnitThatCannotConquerLeavesTheStrongholdStanding()
	{
		Board board = new Board();
		List<string> results = Results(board);
		Creature warden = board.Place(14, P1, 2, 1);

		board.Play.MoveCreature(P1, warden, board.At(2, 0));

		Assert.Empty(results);
		Assert.Equal(Node.NodeOwner.P2, Customization.NodeOwner(board.At(2, 0)));
	}

	[Fact]
	public void AForfeitGivesTheOpponentTheGameAtAnyTime()
	{
		Board board = new Board();
		List<string> results = Results(board);

		board.Play.Forfeit(P2);
		// Ending the turn after the forfeit does not advance the game, because it is already over,
		// so the turn number stays 1.
		board.Play.EndTurn(P1);

		Assert.Equal(new[] { "P1 Forfeit" }, results);
		Assert.Equal(1, board.Game.TurnNumber);
	}

	[Fact]
	public void NodesPayTheirOwnerAtTheStartOfItsTurn()
	{
		Board board = new Board();
		Player p2 = board.Game.PlayerWithID(P2);
		board.Place(11, P2, 1, 1);

		board.Play.EndTurn(P1);

		// The stronghold and the conquered resource node pay 2 + 1 resources and 1 + 1
		// domination, and the second turn adds the carry-over resource.
		Assert.Equal(4, p2.PlayerStats.resources);
		Assert.Equal(2, p2.PlayerStats.domination);
	}
}
