/*
 * Sends every target creature back to its original owner's hand. Each one is removed, a card of
 * its current class with the same ID goes into that owner's deck, and one card is drawn. Unlike
 * the single-target return, this uses CardClass rather than OriginalCardClass, and there is no
 * health or hand-size check.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_ReturnToOwnersHand : Ability
    {
        public Ability_ReturnToOwnersHand(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }
        public Ability_ReturnToOwnersHand(Ability_ReturnToOwnersHand c) : base(c) { }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            BeforeAbilityActivation(targetObjects);

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            foreach (Creature target in targetObjects)
            {
                Player player = card.Game.PlayerWithID(target.OriginalOwner);
                target.Removed();
                player.AddCardToDeck(new Deck.CardInfo(target.CardClass, target.CardID));
                // Each target gets its own one-card draw right after its card is added, so the
                // draws follow the order of targetObjects.
                card.Game.PlayController.DrawCards(player.PlayerID, 1, false);
            }

            AfterAbilityActivation();

            return true;
        }

        public override object Clone()
        {
            return new Ability_ReturnToOwnersHand(this);
        }
    }
}
