/*
 * Implements a played ability that revives one creature from the owner's discard onto the node
 * held by the playing creature. The playing creature is removed first, and the revived creature
 * takes its node. The revived creature is reset, revived and deployed there, then gets +1
 * persistent strength.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Animated Portal - When played, move a creature from your discard to any non-starting Node with +1 Strength.
    /// </summary>
    public class Ability_AnimatedPortal : Ability
    {
        public Ability_AnimatedPortal(Card owner)
            :
            base(owner)
        {

        }

        public Ability_AnimatedPortal(Ability_AnimatedPortal c)
            :
            base(c)
        {

        }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            // Exactly one target is required; anything else fails before any state changes.
            if (targetObjects == null || targetObjects.Count != 1)
            {
                return false;
            }

            BeforeAbilityActivation(null);

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            Player p = card.Game.PlayerWithID(card.Owner);
            // The host node is read before Removed() so the revived creature can be deployed to
            // the node the portal occupied.
            Node host = (card as Creature).HostNode;
            (card as Creature).Removed();
            Creature targetCard = targetObjects[0];
            p.RemoveCardFromGraveyard(targetCard);
            // The card is reset to its original state before deploying, so buffs it carried when
            // it died do not return.
            targetCard = targetCard.ResetCardToOriginalState() as Creature;
            targetCard.Revived();
            card.Game.PlayController.DeployCreature(targetCard, host, card.Owner);
            // The +1 goes into persistent stats, and RefreshActiveStats runs afterwards so the
            // active stats include it; a creature printed with strength 3 ends at 4.
            CreatureStats strengthBuff = targetCard.GetPersistentStats();
            strengthBuff.strength = strengthBuff.strength + 1;
            targetCard.GotStrength(1);
            targetCard.RefreshActiveStats();
            AfterAbilityActivation();
            return true;
        }

        public override object Clone()
        {
            return new Ability_AnimatedPortal(this);
        }
    }
}
