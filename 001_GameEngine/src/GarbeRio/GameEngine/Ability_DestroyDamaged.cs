using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Bow of Ankh-Ur: Your creatures gain “When attacking, If the target survived and was dealt 1 or more damage, destroy it immediately.”
    /// </summary>
    public class Ability_DestroyDamaged : Ability
    {
        public Ability_DestroyDamaged(Card owner)
            :
            base(owner)
        {

        }

        public Ability_DestroyDamaged(Ability_DestroyDamaged c)
            :
            base(c)
        {

        }

        public override object Clone()
        {
            return new Ability_DestroyDamaged(this);
        }

        /// <summary>
        /// Requires previousAttackedUnit to be set. It is destroyed only when it survived the
        /// attack and took damage.
        /// </summary>
        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            BeforeAbilityActivation(null);

            Creature creatureCard = card as Creature;
            Creature target = creatureCard.previousAttackedUnit;
            if (!target.IsDestroyed && target.DamageTaken > 0)
                target.Destroyed();

            AfterAbilityActivation();
            return true;
        }
    }
}
