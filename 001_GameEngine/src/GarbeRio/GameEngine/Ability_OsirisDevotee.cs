/*
 * Gives the ability's own creature +1 strength when its owner's graveyard has a creature on top.
 * The bonus is built once in the constructor and applied additively on each activation. The target
 * list must be non-empty, but its contents are never read.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_OsirisDevotee : Ability
    {
        public Ability_OsirisDevotee(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.effect = new CreatureStats();
            cEffect.effect.strength = 1;
        }
        public Ability_OsirisDevotee(Ability_OsirisDevotee c) : base(c) { }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            BeforeAbilityActivation(null);
            if (targetObjects == null || targetObjects.Count == 0) return false;

            Player player = card.Game.PlayerWithID(card.Owner);
            Creature topCreature = player.GetTopCreatureFromGraveyard();

            // With no creature in the graveyard nothing is applied, but the method still runs
            // AfterAbilityActivation and returns true.
            if (topCreature != null)
            {
                (card as Creature).ApplyAbilityEffectAdditive(cEffect.effect);
            }

            AfterAbilityActivation();
            return true;
        }

        public override object Clone()
        {
            return new Ability_OsirisDevotee(this);
        }
    }
}
