/*
 * Implements a two-phase player ability. The first call, under the before-primary-ability trigger,
 * only switches the trigger to the owner's discard trigger. Later calls, unless usedThisGame is
 * set, grant resources equal to the resource cost of the top card of the owner's discard.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    public class Ability_CardForResources : Ability
    {
        public Ability_CardForResources(Card owner)
            :
            base(owner)
        {

        }

        public Ability_CardForResources(Ability_CardForResources c)
            :
            base(c)
        {

        }

        public override bool ActivatePlayerAbility()
        {
            // This first phase retargets the trigger and reports success without granting
            // anything.
            if (trigger == GameConstants.Trigger.BEFORE_PRIMARY_ABILITY_USED)
            {
                // P1 is the default, and P2 replaces it only for a P2 owner.
                trigger = GameConstants.Trigger.P1_DISCARDED;

                if (card.Owner == Player.PLAYER_ID.P2)
                {
                    trigger = GameConstants.Trigger.P2_DISCARDED;
                }

                return true;
            }
            else if (usedThisGame)
            {
                return false;
            }

            Player p = card.Game.PlayerWithID(card.Owner);
            Card top = p.GetTopCardFromGraveyard();
            // If the top discarded card costs 3, the player effect grants 3 resources before base
            // applies it.
            pEffect.pEffect.resources = top.ResourceCost;

            return base.ActivatePlayerAbility();
        }

        public override object Clone()
        {
            return new Ability_CardForResources(this);
        }
    }
}
