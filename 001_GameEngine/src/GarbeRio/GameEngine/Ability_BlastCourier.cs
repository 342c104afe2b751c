/*
 * Implements a played ability that destroys the given target creatures whose active power is 1 or
 * less. Targets are filtered first, and only when at least one qualifies does the ability run its
 * before and after hooks around the destruction.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Blast Courier - When played, destroy up to 2 target creatures with Power 1.
    /// </summary>
    public class Ability_BlastCourier : Ability
    {
        public Ability_BlastCourier(Card owner)
            :
            base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.effect = new CreatureStats();
        }

        public Ability_BlastCourier(Ability_BlastCourier c)
            :
            base(c)
        {
        }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // An empty target list fails at once.
            if (targetObjects.Count == 0)
            {
                return false;
            }

            // A creature with no power value is excluded, and the filter does not cap how many
            // creatures qualify.
            List<Creature> targetsFiltered =
            targetObjects.FindAll(x =>
            {
                int? power = x.GetActiveStats().Power;
                return power.HasValue && power.Value <= 1;
            });

            // If nothing qualifies, the method returns false without calling
            // BeforeAbilityActivation.
            if (targetsFiltered.Count > 0)
            {
                BeforeAbilityActivation(null);

                foreach (Creature c in targetsFiltered)
                {
                    // Power is read again just before each destroy, so a creature whose power rose
                    // above 1 after filtering survives. Targets with power 1, 3 and none destroy
                    // only the first.
                    int? power = c.GetActiveStats().Power;
                    if (power.HasValue && power.Value <= 1)
                    {
                        c.Destroyed();
                    }
                }

                AfterAbilityActivation();
                return true;
            }

            return false;
        }

        public override object Clone()
        {
            return new Ability_BlastCourier(this);
        }
    }
}
