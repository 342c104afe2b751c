using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Astrologer - When deployed, put the top card of your deck in your discard. When 
    /// one of your cards is put in your discard, Domination gain +X where X is the discarded card's Loyalty cost.
    /// </summary>
    public class Ability_Astrologer : Ability
    {
        public Ability_Astrologer(Card owner)
            :
            base(owner)
        {

        }

        public Ability_Astrologer(Ability_Astrologer c)
            :
            base(c)
        {

        }

        /// <summary>
        /// Runs in two phases that switch the trigger. On deploy it mills one card and then waits
        /// for its owner's discard trigger. On that trigger it switches back and grants Domination
        /// equal to the Loyalty cost of the top discard.
        /// </summary>
        public override bool ActivatePlayerAbility()
        {
            Player p = card.Game.PlayerWithID(card.Owner);

            if (trigger == GameConstants.Trigger.DEPLOYED)
            {
                // An empty deck stops the deploy phase, and the trigger stays on DEPLOYED.
                if (p.DeckSize == 0)
                {
                    return false;
                }

                trigger = GameConstants.Trigger.P1_DISCARDED;

                if (card.Owner == Player.PLAYER_ID.P2)
                {
                    trigger = GameConstants.Trigger.P2_DISCARDED;
                }

                p.MoveCardFromDeckToGraveyard();
                return true;
            }
            else if (trigger != GameConstants.Trigger.P1_DISCARDED && trigger != GameConstants.Trigger.P2_DISCARDED)
            {
                return false;
            }

            trigger = GameConstants.Trigger.DEPLOYED;

            Card top = p.GetTopCardFromGraveyard();
            pEffect.pEffect.domination = top.LoyaltyCost;

            return base.ActivatePlayerAbility();
        }

        public override object Clone()
        {
            return new Ability_Astrologer(this);
        }
    }
}
