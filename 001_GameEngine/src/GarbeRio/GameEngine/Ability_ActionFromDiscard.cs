/*
 * Implements a played ability that takes the top spell from the owner's discard back into play. It
 * checks for that spell before calling BeforeAbilityActivation, so an empty result fails with no
 * side effects. It then adds the spell to the deck and draws one card for the owner.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Rhodes stone - When played, draw a card from your discard and put it on top of your deck.
    /// </summary>
    public class Ability_ActionFromDiscard : Ability
    {
        public Ability_ActionFromDiscard(Card owner)
            :
            base(owner)
        {

        }

        public Ability_ActionFromDiscard(Ability_ActionFromDiscard c)
            :
            base(c)
        {

        }

        public override bool ActivatePlayerAbility()
        {
            Player p = card.Game.PlayerWithID(card.Owner);
            // The player is looked up a second time by its own ID; the null argument is passed
            // straight to GetTopActionFromGraveyard.
            Spell top = card.Game.PlayerWithID(p.PlayerID).GetTopActionFromGraveyard(null);
            if (top == null)
            {
                return false;
            }
            
            BeforeAbilityActivation(null);
            
            // Spell cards leave the hand as part of resolving.
            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            p.RemoveCardFromGraveyard(top);
            // The deck gets a new entry built from the card's class and ID, not the card object
            // itself.
            p.AddCardToDeck(new Deck.CardInfo(top.CardClass, top.CardID));
            card.Game.PlayController.DrawCards(p.PlayerID, 1, true);
            AfterAbilityActivation();

            return true;
        }

        public override object Clone()
        {
            return new Ability_ActionFromDiscard(this);
        }
    }
}
