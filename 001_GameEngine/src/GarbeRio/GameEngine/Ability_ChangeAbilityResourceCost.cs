/*
 * Implements a played ability that calls ChangeAbilityResourceCost(2) on one target creature's
 * ability. A spell is removed from hand before the target is checked.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    public class Ability_ChangeAbilityResourceCost : Ability
    {
        public Ability_ChangeAbilityResourceCost(Card owner)
            :
            base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }

        public Ability_ChangeAbilityResourceCost(Ability_ChangeAbilityResourceCost c)
            :
            base(c)
        {

        }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            BeforeAbilityActivation(targetObjects);

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            Creature targetCard = targetObjects[0];
            // A target without an ability returns success at this point. The spell has already
            // left the hand, and AfterAbilityActivation is not called.
            if (targetCard.Ability == null)
            {
                return true;
            }

            // The amount passed is fixed at 2.
            targetCard.ChangeAbilityResourceCost(2);

            AfterAbilityActivation();
            return true;
        }

        public override object Clone()
        {
            return new Ability_ChangeAbilityResourceCost(this);
        }
    }
}
