/*
 * Turns all of the caster's resources into strength on one target creature and then takes those
 * resources away. With 4 resources the target gains 4 strength and the caster gets a change of -4.
 * A wrong target count or a null target throws.
 */
using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_ResourcesToPower : Ability
    {
        public Ability_ResourcesToPower(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }
        public Ability_ResourcesToPower(Ability_ResourcesToPower c) : base(c) { }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            Player player = card.Game.PlayerWithID(card.Owner);
            PlayerStats playerStats = player.PlayerStats;

            if (targetObjects.Count != 1) { throw new Exception("Ability given too many targets."); }
            Creature target = targetObjects[0];
            if (target == null || !(target is Creature)) { throw new Exception("Ability target is of a wrong type."); }

            BeforeAbilityActivation(targetObjects);

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            CreatureStats statsEffect = new CreatureStats();
            statsEffect.strength = playerStats.resources;
            target.ApplyAbilityEffectAdditive(statsEffect);

            // Resources are read again here, after the strength is applied; a null count gives a
            // null strength bonus above and a change of 0 here.
            player.ApplyPlayerEffect(Customization.CreateResourceChange(-playerStats.resources ?? 0), card, false);

            AfterAbilityActivation();

            return true;
        }

        public override object Clone()
        {
            return new Ability_ResourcesToPower(this);
        }
    }
}
