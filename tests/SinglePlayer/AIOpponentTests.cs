/*
 * Exercises the AI opponent's move choice in a scenario game. AITurnWithOneUnit starts a game and
 * ends P1's turn. It then empties the AI's hand, spends its resources and deploys one P2 creature
 * before BeginTurn. MakeMove returns true once the AI's turn has nothing left to do, so tests
 * either assert each return or loop on it. The game, play controller and AI are all reached as
 * static instances, so each test relies on the helper having just rebuilt them.
 */
using GarbeRio.GameEngine;
using Xunit;

public class AIOpponentTests
{
	const Player.PLAYER_ID P1 = Player.PLAYER_ID.P1, P2 = Player.PLAYER_ID.P2;

	/// <summary>
	/// A scenario game on the AI's first turn, its hand emptied and its resources spent, with one
	/// unit of its own at the given node.
	/// </summary>
	private static Creature AITurnWithOneUnit(int x, int y, int level)
	{
		Game game = SinglePlayerGameTests.StartScenarioGame(47, 5);
		// Ending P1's turn hands the turn to P2, so the deployment and BeginTurn below act within
		// the AI's own turn.
		game.PlayController.EndTurn(P1);
		AIOpponent ai = AIOpponent.Instance;
		ai.SetLevel(level);
		// With no hand cards and no resources, the only moves left open are those of the deployed
		// unit, which the event counts below rely on.
		ai.HandCards.cards.Clear();
		ai.PlayerStats.resources = 0;
		Creature unit = (Creature)CardManager.GetCopyOfCard(game, 11, 31000, P2);
		game.PlayController.DeployCreature(unit, game.Grid.GetNode(x, y), P2, Customization.DEPLOYABLE_REASON.DEPLOYMENT_POINT);
		ai.BeginTurn();
		return unit;
	}

	[Fact]
	public void TheLookaheadLeavesTheGameAloneAndOnlyTheChosenMoveIsHeard()
	{
		Creature unit = AITurnWithOneUnit(2, 1, 15);
		Game game = Game.Instance;
		Node start = unit.HostNode;
		int played = 0, left = 0, turns = 0;
		System.Action<Card, Node> onPlayed = (card, node) => played++;
		System.Action<Card, Node> onLeft = (card, node) => left++;
		Node.CardPlayedOnNodeEvent += onPlayed;
		Node.CardLeftNodeEvent += onLeft;
		game.TurnChangedEvent += id => turns++;
		int p1Hand = game.PlayerWithID(P1).HandSize;

		// One call should give exactly one placement and one departure and no turn change, so any
		// move the AI tries ahead must leave no trace in events, nodes, P1's hand or whose turn it
		// is.
		bool done = AIOpponent.Instance.MakeMove();
		Node.CardPlayedOnNodeEvent -= onPlayed;
		Node.CardLeftNodeEvent -= onLeft;

		// False means the turn goes on; the next call, with the unit already moved, reports the
		// turn done.
		Assert.False(done);
		Assert.Equal(1, played);
		Assert.Equal(1, left);
		Assert.Equal(0, turns);
		Assert.NotSame(start, unit.HostNode);
		Assert.Null(start.Card);
		Assert.Single(game.Grid.GetCreaturesForPlayer(P2));
		Assert.Equal(p1Hand, game.PlayerWithID(P1).HandSize);
		Assert.Equal(P2, game.PlayerIDWithTurn);
		Assert.True(AIOpponent.Instance.MakeMove());
	}

	[Fact]
	public void EvenAWeakAITakesAWinningMove()
	{
		Creature unit = AITurnWithOneUnit(2, 3, 1);
		Game game = Game.Instance;
		Game.VictoryType? victory = null;
		game.GameOverEvent += (id, type, gameType) => victory = type;

		// Even at level 1, the unit at (2,3) takes the one step onto (2,4) that ends the game by
		// conquest.
		Assert.True(AIOpponent.Instance.MakeMove());

		Assert.Equal(Game.VictoryType.Conquer, victory);
		Assert.Same(unit, game.Grid.GetNode(2, 4).Card);
	}

	[Fact]
	public void AUnitThatCannotConquerOnTheEnemyStrongholdDoesNotStopTheAI()
	{
		Creature unit = AITurnWithOneUnit(2, 1, 15);
		Game game = Game.Instance;
		// A second P2 creature is moved onto (2,4) without ending the game, so it holds the
		// stronghold node without conquering.
		Creature warden = (Creature)CardManager.GetCopyOfCard(game, 14, 31001, P2);
		game.PlayController.DeployCreature(warden, game.Grid.GetNode(2, 3), P2, Customization.DEPLOYABLE_REASON.DEPLOYMENT_POINT);
		Assert.True(game.PlayController.MoveCreature(P2, warden, game.Grid.GetNode(2, 4)));
		Assert.False(game.IsGameOver);
		Node start = unit.HostNode;

		// Up to 30 calls until MakeMove reports the turn done; the first unit must still have
		// moved.
		for (int i = 0; i < 30 && !AIOpponent.Instance.MakeMove(); i++) { }

		Assert.NotSame(start, unit.HostNode);
	}
}
