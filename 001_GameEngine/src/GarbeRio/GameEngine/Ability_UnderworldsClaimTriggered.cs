/*
 * An end-of-turn ability that targets its own creature and applies an additive stat change. It
 * reads the creature's active stats and builds a fresh change from them. If Power is below
 * strength plus stamina minus damage taken, the creature takes damage; otherwise it loses one
 * attack. The base class then applies the change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarbeRio.GameEngine
{
    public class Ability_UnderworldsClaimTriggered : Ability
    {
        public Ability_UnderworldsClaimTriggered( Card owner )
        : base( owner )
        {
            cEffect = new CreatureEffect();
            cEffect.effect = new CreatureStats();
            trigger = GameConstants.Trigger.END_TURN;
            targetType = Ability.TARGET.SELF;
            recommendedTargetType = Ability.TARGET.SELF;
            cEffect.type = CreatureEffect.TYPE.ADDITIVE;
        }

        public Ability_UnderworldsClaimTriggered(Ability_UnderworldsClaimTriggered c)
            : base(c)
        {
        }

        override public bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // Exactly one target is required, matching the SELF targeting set in the constructor.
            // Any other count returns false and applies nothing.
            if (targetObjects == null || targetObjects.Count != 1)
                return false;

            Creature creature = targetObjects[0];
            CreatureStats stats = creature.GetActiveStats();

            // The effect is rebuilt on every activation, so a damageTaken or attackBonus set by an
            // earlier activation does not carry over.
            cEffect.effect = new CreatureStats();

            // Example: strength 3, stamina 4 and damageTaken 2 give 5. A Power of 4 is below that,
            // so the damage branch runs; a Power of 5 gives the attack penalty instead.
            if (stats.Power < (stats.strength + stats.stamina - stats.damageTaken))
            {
                // Toughness is tested against null, so it is a nullable value. With toughness 2,
                // damageTaken becomes 3; with no toughness or 0, it becomes 1.
                if (stats.toughness != null && ( stats.toughness > 0))
                    cEffect.effect.damageTaken = stats.toughness + 1;
                else
                    cEffect.effect.damageTaken = 1; // damage self
            }
            else
            {
                cEffect.effect.attackBonus = -1;
            }            

            return base.ActivateCreatureAbility(targetObjects);
        }

        public override object Clone() {
            return new Ability_UnderworldsClaimTriggered( this );
        }
    }
}
