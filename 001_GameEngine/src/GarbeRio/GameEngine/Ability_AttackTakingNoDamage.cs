/*
 * Marks the owning creature so it takes no damage when attacking, and records the card text as a
 * persistent effect and an added effect. It needs exactly one target, although the flag is set on
 * the owner rather than on that target.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    public class Ability_AttackTakingNoDamage : Ability
    {
        public Ability_AttackTakingNoDamage(Card owner)
            :
            base(owner)
        {

        }

        public Ability_AttackTakingNoDamage(Ability_AttackTakingNoDamage c)
            :
            base(c)
        {

        }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            BeforeAbilityActivation(null);
            if (targetObjects == null || targetObjects.Count != 1)
            {
                return false;
            }

            (card as Creature).GetActiveStats().takesNoDamageWhenAttacking = true;
            (card as Creature).persistentEffectList.Add(card.GetCardText());

            // The same card text is kept in persistentEffectList and reported through AddedEffect.
            AddedEffect(card.GetCardText());

            AfterAbilityActivation();
            return true;
        }

        public override object Clone()
        {
            return new Ability_AttackTakingNoDamage(this);
        }
    }
}
