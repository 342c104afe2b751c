/*
 * Moves all of the opponent's resources to the caster. The amount is read once and applied as a
 * gain for the caster, then as a loss for the opponent; a null count moves 0, and 5 resources give
 * +5 and -5. A spell leaves the hand after the pre-activation hook.
 */
namespace GarbeRio.GameEngine
{
	public class Ability_StealResources : Ability
	{
		public Ability_StealResources (Card owner) : base (owner) { }
		public Ability_StealResources (Ability_StealResources c) : base (c) { }

        public override bool ActivatePlayerAbility()
        {
            BeforeAbilityActivation(null);

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

			Player opponent = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));
			PlayerStats pStats = opponent.PlayerStats;
			int amount = pStats.resources ?? 0;
			PlayerEffect gain = Customization.CreateResourceChange(amount),
						 loss = Customization.CreateResourceChange(-amount);

			Player plr = card.Game.PlayerWithID(card.Owner);
			plr.ApplyPlayerEffect(gain, card, false);
			opponent.ApplyPlayerEffect(loss, card, false);
			
			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_StealResources (this);
		}

	}
}
