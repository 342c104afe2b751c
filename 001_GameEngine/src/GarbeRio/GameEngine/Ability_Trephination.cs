/*
 * Deals one damage to one target creature. It destroys the target when cEffect says so and the
 * target's active stats allow effects, and then any target still standing gains 2 strength. A
 * wrong target count or a null target throws.
 */
using System;

namespace GarbeRio.GameEngine
{
    public class Ability_Trephination : Ability
    {
        public Ability_Trephination(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }
        public Ability_Trephination(Ability_Trephination c) : base(c) { }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            if (targetObjects.Count != 1) { throw new Exception("Ability given too many targets."); }
            Creature target = targetObjects[0];
            if (target == null || !(target is Creature)) { throw new Exception("Ability target is of a wrong type."); }

            BeforeAbilityActivation(targetObjects);

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            CreatureStats traumStat = new CreatureStats();

            traumStat.damageTaken = 1;
            target.ApplyAbilityEffectAdditive(traumStat);
            // CheckData runs after the damage and before the destroy checks read the target's
            // state.
            target.CheckData();

            // Destruction needs both destroysTarget on cEffect and Customization's approval of the
            // target's active stats.
            if (cEffect.destroysTarget && Customization.CanCreatureReceiveEffect(target.GetActiveStats()))
            {
                target.Destroyed();
            }

            if (!target.IsDestroyed)
            {
                CreatureStats newStats = new CreatureStats();
                newStats.strength = 2;
                target.ApplyAbilityEffectAdditive(newStats);
            }

            AfterAbilityActivation();
            return true;

        }

        public override object Clone()
        {
            return new Ability_Trephination(this);
        }
    }
}
