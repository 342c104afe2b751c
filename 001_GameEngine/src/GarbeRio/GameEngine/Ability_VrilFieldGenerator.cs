/*
 * Deals additive damage to every target: one point to the creature that is this ability's own
 * card, and two to every other target. Each target is rechecked after its change. The single
 * cEffect.effect is overwritten before each target, so only the value set just before
 * ApplyAbilityEffectAdditive counts for that target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarbeRio.GameEngine
{
    public class Ability_VrilFieldGenerator : Ability
    {
        public Ability_VrilFieldGenerator(Card owner)
            : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.effect = new CreatureStats();
        }

        public Ability_VrilFieldGenerator(Ability_VrilFieldGenerator c)
            : base(c)
        {
        }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // A null or empty list returns false before BeforeAbilityActivation, so neither the
            // before nor the after hook runs.
            if (targetObjects == null || targetObjects.Count == 0)
                return false;

            BeforeAbilityActivation(targetObjects);
            for (int i = 0; i < targetObjects.Count; i++)
            {
                // The owner card is cast with 'as', so if it is not a Creature the comparison is
                // made against null.
                if (targetObjects[i].Equals(card as Creature))
                {
                    cEffect.effect.damageTaken = 1;
                }
                else
                {
                    cEffect.effect.damageTaken = 2;
                }
                targetObjects[i].ApplyAbilityEffectAdditive(cEffect.effect);

                targetObjects[i].CheckData();
            }
            AfterAbilityActivation();

            return true;
        }

        public override object Clone() {
            return new Ability_VrilFieldGenerator( this );
        }
    }
}
