/*
 * Destroys one target through the base activation and, when that succeeds, gives the target's
 * owner one resource with the target as its source. The constructor's cEffect destroys the target
 * and replaces stats with empty ones. The method returns the base result, so a failed destroy
 * grants nothing.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_ResourceForOwnerOfDestroyed : Ability
    {
        public Ability_ResourceForOwnerOfDestroyed(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.destroysTarget = true;
            cEffect.okIfInStronghold = true;
            cEffect.type = CreatureEffect.TYPE.REPLACE;
            cEffect.effect = new CreatureStats();
        }

        public Ability_ResourceForOwnerOfDestroyed(Ability_ResourceForOwnerOfDestroyed c) : base(c) { }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            if (targetObjects.Count != 1) { return false; }
            Creature target = targetObjects[0];
            bool didCreatureGetAffected = base.ActivateCreatureAbility(targetObjects);
            if (didCreatureGetAffected)
            {
                // pEffect is replaced on every success, so afterward the field holds the last
                // resource change.
                pEffect = Customization.CreateResourceChange(1);
                pEffect.source = target;
                card.Game.PlayerWithID(target.Owner).ApplyPlayerEffect(pEffect, card, false);
            }
            return didCreatureGetAffected;
        }

        public override object Clone()
        {
            return new Ability_ResourceForOwnerOfDestroyed(this);
        }
    }
}
