/*
 * Attaches an Ability_UnderworldsClaimTriggered, bound to the target, to one target creature, then
 * runs the base activation on it. The triggered ability is added before the base call, so it stays
 * even when the base activation returns false.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{

    public class Ability_UnderworldsClaim : Ability
    {
        public Ability_UnderworldsClaim(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.effect = new CreatureStats();
            cEffect.okIfInStronghold = true;
        }
        public Ability_UnderworldsClaim(Ability_UnderworldsClaim c) : base(c) { }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // A null list or any count other than one returns false before anything is attached.
            if (targetObjects == null || targetObjects.Count != 1) return false;

            Creature creature = targetObjects[0];
            creature.AddTriggeredAbility(new Ability_UnderworldsClaimTriggered(creature));
            return base.ActivateCreatureAbility(targetObjects);
        }

        public override object Clone()
        {
            return new Ability_UnderworldsClaim(this);
        }
    }
}
