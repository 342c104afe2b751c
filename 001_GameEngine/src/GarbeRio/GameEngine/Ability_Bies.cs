using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Bies. When an attack hits target creature, it also loses the remaining 
    /// Strength that the attacking creature had left after the attack is over.
    /// </summary>
    public class Ability_Bies : Ability
    {
        public Ability_Bies(Card owner)
            :
            base(owner)
        {

        }

        public Ability_Bies(Ability_Bies c)
            :
            base(c)
        {

        }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            if (targetObjects == null || targetObjects.Count != 1)
            {
                return false;
            }

            // The amount copied comes from this card's own damageTaken, not from the target.
            Creature attacker = card as Creature;
            int? dmgTaken = attacker.GetActiveStats().damageTaken;
            cEffect.effect.damageTaken = dmgTaken;
            base.ActivateCreatureAbility(targetObjects);
            return true;
        }

        public override object Clone()
        {
            return new Ability_Bies(this);
        }
    }
}
