/*
 * Runs a player ability that removes one card from the discard pile when Customization allows it,
 * and otherwise makes the player draw one card. Afterward pEffect and targetType are left as a
 * one-card draw aimed at the opponent. A later call's first branch uses whatever targetType is set
 * at that time.
 */
namespace GarbeRio.GameEngine
{
    public class Ability_RemoveOrDrawCard : Ability
    {
        public Ability_RemoveOrDrawCard(Card owner) : base(owner)
        {
        }

        public Ability_RemoveOrDrawCard(Ability_RemoveOrDrawCard c) : base(c)
        {
        }

        public override bool ActivatePlayerAbility()
        {
            pEffect.removeDiscardedCards = 1;
            pEffect.drawCards = 0;

            // The result of the base call is not used; the method returns true on both paths.
            if (Customization.CanRemoveCardsFromDiscard(card))
                base.ActivatePlayerAbility();
            else
            {
                pEffect.removeDiscardedCards = 0;
                pEffect.drawCards = 1;
                targetType = TARGET.PLAYER;
                base.ActivatePlayerAbility();
            }

            pEffect.removeDiscardedCards = 0;
            pEffect.drawCards = 1;
            targetType = TARGET.OPPONENT;

            return true;
        }

        public override object Clone()
        {
            return new Ability_RemoveOrDrawCard(this);
        }
    }
}
