/*
 * Tests combat and movement on a small test board. Each test places cards by class number for a
 * player at grid coordinates, moves one with MoveCreature and checks damage, destruction, node
 * ownership and resources. MoveCreature returns whether the move was made. A move onto an enemy's
 * node starts a fight, and the asserts read its outcome from the two creatures and from the node's
 * Card.
 */
using GarbeRio.GameEngine;
using Xunit;

public class FightTests
{
	const Player.PLAYER_ID P1 = Player.PLAYER_ID.P1, P2 = Player.PLAYER_ID.P2;

	[Fact]
	public void EqualUnitsDestroyEachOther()
	{
		Board board = new Board();
		Creature attacker = board.Place(11, P1, 2, 2);
		Creature defender = board.Place(11, P2, 2, 1);

		// The defender stands one step away at (2, 1), so the move is a fight, and MoveCreature
		// still reports true even though the attacker dies in it.
		Assert.True(board.Play.MoveCreature(P1, attacker, board.At(2, 1)));

		Assert.True(attacker.IsDestroyed);
		Assert.True(defender.IsDestroyed);
		// Only one card goes to P1's graveyard, the attacker, and the contested node is left empty
		// because neither side survived to take it.
		Assert.Equal(1, board.Game.PlayerWithID(P1).GraveyardSize);
		Assert.Null(board.At(2, 1).Card);
	}

	[Fact]
	public void QuickStrikeWinsUnhurtAndTakesTheNode()
	{
		Board board = new Board();
		Creature archer = board.Place(25, P1, 2, 2);
		Creature militia = board.Place(11, P2, 2, 1);

		board.Play.MoveCreature(P1, archer, board.At(2, 1));

		Assert.True(militia.IsDestroyed);
		// The attacker takes no damage at all and ends up on the defender's node, so the defender
		// never struck back.
		Assert.Equal(0, archer.DamageTaken);
		Assert.Same(archer, board.At(2, 1).Card);
	}

	[Fact]
	public void ToughnessKeepsTheDefenderAliveAndTheAttackerStaysExhausted()
	{
		Board board = new Board();
		Creature militia = board.Place(11, P1, 2, 2);
		Creature shield = board.Place(42, P2, 2, 1);

		board.Play.MoveCreature(P1, militia, board.At(2, 1));

		Assert.False(shield.IsDestroyed);
		Assert.Equal(1, shield.DamageTaken);
		Assert.Equal(1, militia.DamageTaken);
		// A surviving defender keeps its node, so the attacker stays on its starting node (2, 2)
		// and is still marked exhausted by the attack.
		Assert.Same(militia, board.At(2, 2).Card);
		Assert.True(militia.Exhausted);
	}

	[Fact]
	public void AnExecutionerDestroysOnlyASurvivorItDamaged()
	{
		Board board = new Board();
		Creature executioner = board.Place(185, P1, 2, 2);
		Creature shield = board.Place(42, P2, 2, 1);
		board.Play.MoveCreature(P1, executioner, board.At(2, 1));
		// The previous test shows this defender survives an ordinary attack, so its destruction
		// here comes from the damage the executioner dealt.
		Assert.True(shield.IsDestroyed);

		board = new Board();
		executioner = board.Place(185, P1, 2, 2);
		Creature militia = board.Place(11, P2, 2, 1);
		// Weakened to no power, it deals no damage and the unit it fought is left standing.
		executioner.ApplyAbilityEffectAdditive(new CreatureStats { strength = -2 });
		board.Play.MoveCreature(P1, executioner, board.At(2, 1));
		Assert.Equal(0, militia.DamageTaken);
		Assert.False(militia.IsDestroyed);
	}

	[Fact]
	public void AnInertiaWellChargesOnlyAMoveThatIsMade()
	{
		Board board = new Board();
		board.Place(198, P2, 2, 1);
		Creature militia = board.Place(11, P1, 2, 2);
		Player player = board.Game.PlayerWithID(P1);
		// P1 ends its turn, so the first attempt happens on P2's turn and is refused, and
		// resources stay at 5 because a refused move is not charged.
		board.Play.EndTurn(P1);
		player.PlayerStats.resources = 5;

		Assert.False(board.Play.MoveCreature(P1, militia, board.At(1, 2)));
		Assert.Equal(5, player.PlayerStats.resources);
		board.Play.EndTurn(P2);
		player.PlayerStats.resources = 5;
		// After P2 ends its turn it is P1's turn again, and the move is made; it costs 2 of the 5
		// resources, leaving 3.
		Assert.True(board.Play.MoveCreature(P1, militia, board.At(1, 2)));
		Assert.Equal(3, player.PlayerStats.resources);
	}

	[Fact]
	public void MovesAreOneStepOnYourTurnAndNotOntoFriends()
	{
		Board board = new Board();
		Creature militia = board.Place(11, P1, 2, 2);
		Creature friend = board.Place(11, P1, 2, 1);
		Creature enemy = board.Place(11, P2, 1, 2);

		// Each refusal covers one rule: (2, 1) holds a friend, (2, 0) is two steps away, and P2
		// may not move on P1's turn.
		Assert.False(board.Play.MoveCreature(P1, militia, board.At(2, 1)));
		Assert.False(board.Play.MoveCreature(P1, militia, board.At(2, 0)));
		Assert.False(board.Play.MoveCreature(P2, enemy, board.At(1, 1)));
		Assert.True(board.Play.MoveCreature(P1, militia, board.At(3, 2)));
		// The militia has already moved this turn, so a second one-step move is refused.
		Assert.False(board.Play.MoveCreature(P1, militia, board.At(3, 3)));
		// Moving onto an empty node makes the mover its owner.
		Assert.Equal(Node.NodeOwner.P1, Customization.NodeOwner(board.At(3, 2)));
	}
}
