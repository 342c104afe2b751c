/*
 * Implements a played ability that takes one chosen creature from the owner's discard, resets it,
 * adds it to the deck and draws one card. The caller supplies the creature as the only target, and
 * that creature is the one removed from the discard.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Scarab amulet - if your discard is not empty put a creature from it on top of your 
    /// deck and draw it to hand
    /// </summary>
    public class Ability_CreatureFromDiscard : Ability
    {
        public Ability_CreatureFromDiscard(Card owner)
            :
            base(owner)
        {

        }

        public Ability_CreatureFromDiscard(Ability_CreatureFromDiscard c)
            :
            base(c)
        {

        }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            // Exactly one target is required, and nothing changes if the count is wrong.
            if (targetObjects == null || targetObjects.Count != 1)
            {
                return false;
            }

            BeforeAbilityActivation(targetObjects);

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            Player p = card.Game.PlayerWithID(card.Owner);
            Creature top = targetObjects[0];
            p.RemoveCardFromGraveyard(top);
            // The reset happens before the deck entry is made, although only the class and ID go
            // into the deck.
            top = top.ResetCardToOriginalState() as Creature;
            p.AddCardToDeck(new Deck.CardInfo(top.CardClass, top.CardID));
            // The third argument true is passed to DrawCards unchanged.
            card.Game.PlayController.DrawCards(p.PlayerID, 1, true);
            AfterAbilityActivation();

            return true;
        }

        public override object Clone()
        {
            return new Ability_CreatureFromDiscard(this);
        }
    }
}
