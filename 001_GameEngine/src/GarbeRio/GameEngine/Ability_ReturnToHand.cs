/*
 * Returns a target creature to its original owner's hand when the target has no health left or the
 * ability's own creature is destroyed. It does this by adding a card of the target's original
 * class to that owner's deck and drawing one card. True is returned whether or not anything
 * happens.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_ReturnToHand : Ability
    {
        public Ability_ReturnToHand(Card owner) : base(owner)
        { }
        public Ability_ReturnToHand(Ability_ReturnToHand c) : base(c) { }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // usedThisGame is only checked in this method and never set.
            if (usedThisGame) return false;
            if (targetObjects[0] == null)
                return false;

            Creature target = targetObjects[0];

            Player player = card.Game.PlayerWithID(target.OriginalOwner);
            CreatureStats eStats = target.GetActiveStats();
            // Health is Power plus stamina minus damageTaken: 2, 1 and 3 give 0, which qualifies.
            // If any part is null, hp is null and the comparison is false, so only isDead can
            // qualify.
            var hp = (eStats.Power + eStats.stamina - eStats.damageTaken);
            var isDead = (card as Creature).IsDestroyed;
            if (hp <= 0 || isDead)
            {
                BeforeAbilityActivation(targetObjects);

                // At full hand size nothing is added or drawn and cEffect is skipped, but both
                // hooks still run.
                if (player.HandSize != GameConstants.MAX_HAND_SIZE)
                {
                    // The card returns under the original class with the same CardID, even if the
                    // target's current class differs.
                    player.AddCardToDeck(new Deck.CardInfo(target.OriginalCardClass, target.CardID));
                    card.Game.PlayController.DrawCards(player.PlayerID, 1);

                    if (cEffect != null)
                    {
                        if (cEffect.type == CreatureEffect.TYPE.ADDITIVE)
                        {
                            target.ApplyAbilityEffectAdditive(cEffect.effect);
                        }
                        else if (cEffect.type == CreatureEffect.TYPE.REPLACE)
                        {
                            target.ApplyAbilityEffectReplacing(cEffect.effect, true);
                        }
                    }
                }

                AfterAbilityActivation();

            }
            return true;
        }

        public override object Clone()
        {
            return new Ability_ReturnToHand(this);
        }
    }
}
