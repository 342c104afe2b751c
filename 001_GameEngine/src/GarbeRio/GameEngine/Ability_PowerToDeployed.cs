/*
 * Limits the base creature ability to exactly one target that is not the ability's own creature,
 * and leaves the effect itself to Ability.ActivateCreatureAbility.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_PowerToDeployed : Ability
    {
        public Ability_PowerToDeployed(Card owner)
            : base(owner)
        {
        }
        public Ability_PowerToDeployed(Ability_PowerToDeployed c)
            : base(c)
        {
        }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // A null list, an empty list or two or more targets all return false before the base
            // class runs.
            if (targetObjects == null || targetObjects.Count != 1) return false;
            if (targetObjects[0] == (card as Creature)) return false; //can't target yourselves

            return base.ActivateCreatureAbility(targetObjects);
        }

        public override object Clone()
        {
            return new Ability_PowerToDeployed(this);
        }
    }
}
