/*
 * Plays effect rules out on an in-memory Board. Each test sets resources by hand, puts cards in a
 * hand with GiveCard and creatures on nodes with Place, then acts through board.Play. It then
 * checks resources, stats, node effects and where the card ends up. Positions are given as two
 * coordinates, and At returns the node at them.
 */
using GarbeRio.GameEngine;
using Xunit;

public class EffectTests
{
	const Player.PLAYER_ID P1 = Player.PLAYER_ID.P1, P2 = Player.PLAYER_ID.P2;

	[Fact]
	public void ATargetedActionIsPaidDealsItsDamageAndIsDiscarded()
	{
		Board board = new Board();
		Player player = board.Game.PlayerWithID(P1);
		player.PlayerStats.resources = 5;
		Card fireburst = board.GiveCard(15, P1);
		Creature enemy = board.Place(11, P2, 2, 1);
		Creature friend = board.Place(11, P1, 2, 3);

		Assert.False(Customization.ValidateAbilityTarget(board.Game, P1, fireburst, friend));
		// A creature of the card's own player is not a valid target. Against the P2 creature the
		// card succeeds: it costs 2 resources (5 to 3), destroys the target and moves the card
		// from the hand to the top of the graveyard.
		Assert.True(board.Play.ActivateAbilityWithTargetCreature(P1, fireburst, enemy));

		Assert.True(enemy.IsDestroyed);
		Assert.Equal(3, player.PlayerStats.resources);
		Assert.DoesNotContain(player.HandCards.cards, card => card == fireburst);
		Assert.Same(fireburst, player.GetTopCardFromGraveyard());
	}

	[Fact]
	public void AnActionThePlayerCannotAffordIsRefused()
	{
		Board board = new Board();
		board.Game.PlayerWithID(P1).PlayerStats.resources = 1;
		Card arcBolt = board.GiveCard(41, P1);
		Creature enemy = board.Place(11, P2, 2, 1);

		// With 1 resource, both the targeted and the plain play are refused, and neither the board
		// nor the hand changes.
		Assert.False(board.Play.ActivateAbilityWithTargetCreature(P1, arcBolt, enemy));
		Assert.False(board.Play.PlayCard(P1, arcBolt, null, out bool deployed));
		Assert.False(enemy.IsDestroyed);
		Assert.Contains(board.Game.PlayerWithID(P1).HandCards.cards, card => card == arcBolt);
	}

	[Fact]
	public void ANodeActionNeedsANodeItCanTarget()
	{
		Board board = new Board();
		board.Game.PlayerWithID(P1).PlayerStats.resources = 5;
		Card callFromTheGrave = board.GiveCard(196, P1);
		Assert.True(Customization.CanActivateAbility(board.Game, P1, callFromTheGrave));

		// The stronghold is the only empty node the player controls.
		board.Place(11, P1, 2, 4);
		Assert.False(Customization.CanActivateAbility(board.Game, P1, callFromTheGrave));
	}

	[Fact]
	public void AUnitsNodeEffectLeavesTheNodeItMovesFrom()
	{
		Board board = new Board();
		Creature diplomat = board.Place(190, P1, 2, 3);
		// The node effect moves with the unit: at first it is on the starting node, and after the
		// move it is only on the node moved to.
		Assert.Contains(board.At(2, 3).DynNodeEffects, effect => effect.nodeEffectID == NodeEffect.diplomatEffect);

		Assert.True(board.Play.MoveCreature(P1, diplomat, board.At(2, 2)));
		Assert.DoesNotContain(board.At(2, 3).DynNodeEffects, effect => effect.nodeEffectID == NodeEffect.diplomatEffect);
		Assert.Contains(board.At(2, 2).DynNodeEffects, effect => effect.nodeEffectID == NodeEffect.diplomatEffect);
	}

	[Fact]
	public void ATimedEffectEndsWithTheTurn()
	{
		Board board = new Board();
		board.Game.PlayerWithID(P1).PlayerStats.resources = 5;
		Creature militia = board.Place(11, P1, 2, 3);
		Card rally = board.GiveCard(44, P1);

		board.Play.ActivateAbilityWithTargetCreature(P1, rally, militia);
		// Power goes from 2 to 4 with the card, and back to 2 after EndTurn.
		Assert.Equal(4, militia.GetActiveStats().Power);

		board.Play.EndTurn(P1);
		Assert.Equal(2, militia.GetActiveStats().Power);
	}

	[Fact]
	public void TrephinationHurtsThenStrengthensASurvivor()
	{
		Board board = new Board();
		board.Game.PlayerWithID(P1).PlayerStats.resources = 5;
		Creature sentinel = board.Place(6, P1, 2, 3);
		Creature militia = board.Place(11, P2, 2, 1);

		board.Play.ActivateAbilityWithTargetCreature(P1, board.GiveCard(53, P1), sentinel);
		board.Play.ActivateAbilityWithTargetCreature(P1, board.GiveCard(53, P1), militia);

		// Both targets end at power 4. The P2 creature survives its 1 damage, and its power rises
		// from 2 to 4 as well.
		Assert.Equal(4, sentinel.GetActiveStats().Power);
		Assert.Equal(1, militia.DamageTaken);
		Assert.Equal(4, militia.GetActiveStats().Power);
	}

	[Fact]
	public void ASnareStopsAdjacentEnemiesOnly()
	{
		Board board = new Board();
		board.Place(4, P2, 2, 1);
		Creature enemy = board.Place(11, P1, 2, 2);
		Creature far = board.Place(11, P1, 2, 3);

		// The P2 creature at (2,1) holds the P1 creature beside it at (2,2) to zero movement,
		// while the P1 creature at (2,3) can still move.
		Assert.Equal(0, enemy.GetActiveStats().movementPoints);
		Assert.False(board.Play.MoveCreature(P1, enemy, board.At(3, 2)));
		Assert.True(board.Play.MoveCreature(P1, far, board.At(3, 3)));
	}

	[Fact]
	public void AHeroAbilityIsUsedOncePerTurn()
	{
		Board board = new Board();
		Player player = board.Game.PlayerWithID(P1);
		player.SetHeroCardWithClass(101);
		player.PlayerStats.resources = 5;
		Creature militia = board.Place(11, P1, 2, 3);

		// The first use costs 1 resource (5 to 4) and raises power from 2 to 3. A second use in
		// the same turn is refused.
		Assert.True(board.Play.ActivateAbilityWithTargetCreature(P1, player.HeroCard, militia));
		Assert.False(board.Play.ActivateAbilityWithTargetCreature(P1, player.HeroCard, militia));
		Assert.Equal(3, militia.GetActiveStats().Power);
		Assert.Equal(4, player.PlayerStats.resources);
	}

	[Fact]
	public void AHeroLetsItsPlayerDeployNextToFriendliesThisTurn()
	{
		Board board = new Board();
		Player player = board.Game.PlayerWithID(P1);
		player.SetHeroCardWithClass(141);
		player.PlayerStats.resources = 5;
		Assert.Equal(23141, ((Hero)player.HeroCard).HeroAbilityDescriptionKey);
		board.Place(11, P1, 2, 2);
		Creature militia = (Creature)board.GiveCard(11, P1);
		// Without the hero ability, deploying to node (1,2) beside the P1 creature at (2,2) is
		// refused. After the ability is used, the same deploy is allowed.
		Assert.False(Customization.CanDeployToNode(P1, militia, board.At(1, 2), true));

		Assert.True(board.Play.ActivateAbility(P1, player.HeroCard));
		Assert.True(Customization.CanDeployNextToFriendlies(board.Game, P1));
		Assert.True(Customization.CanDeployToNode(P1, militia, board.At(1, 2), true));
	}

	[Fact]
	public void StealingTakesAllTheOpponentsResources()
	{
		Board board = new Board();
		board.Game.PlayerWithID(P1).PlayerStats.resources = 4;
		board.Game.PlayerWithID(P2).PlayerStats.resources = 3;
		Card steal = board.GiveCard(60, P1);

		board.Play.PlayCard(P1, steal, null, out bool deployed);

		// P2 drops from 3 to 0, while P1 ends at 3 from its starting 4.
		Assert.Equal(3, board.Game.PlayerWithID(P1).PlayerStats.resources);
		Assert.Equal(0, board.Game.PlayerWithID(P2).PlayerStats.resources);
	}
}
