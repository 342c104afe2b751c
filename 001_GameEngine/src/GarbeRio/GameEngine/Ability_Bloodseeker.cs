/*
 * Implements a played ability that gives one target creature +1 strength for each damaged creature
 * in any node on the grid. Creatures of both players count, and the target counts too if it is
 * damaged.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Bloodseeker. When played, target creature gets +1 Strength 
    /// for each damaged creature in all Nodes on the playing field.
    /// </summary>
    public class Ability_Bloodseeker : Ability
    {
        public Ability_Bloodseeker(Card owner)
            :
            base(owner)
        {

        }

        public Ability_Bloodseeker(Ability_Bloodseeker c)
            :
            base(c)
        {

        }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            BeforeAbilityActivation(targetObjects);

            // A null first target throws; an empty list would fail on the index before this check.
            if (targetObjects[0] == null)
            {
                throw new System.Exception("Ability target is of a wrong type.");
            }

            int count = 0;
            // Every grid node is scanned, and empty nodes are skipped.
            foreach (Node n in card.Game.Grid.GetAllNodes())
            {
                if (n.Card != null)
                {
                    int? dmgTaken = n.Card.GetActiveStats().damageTaken;

                    // Only a non-null damageTaken above zero counts as damaged; two damaged
                    // creatures anywhere give +2.
                    if (dmgTaken != null && dmgTaken.Value > 0)
                    {
                        count++;
                    }
                }
            }

            // Strength is set rather than added to, so an earlier activation's count does not
            // carry over.
            cEffect.effect.strength = 1 * count;
            targetObjects[0].ApplyAbilityEffectAdditive(cEffect.effect);
            AfterAbilityActivation();

            return true;
        }

        public override object Clone()
        {
            return new Ability_Bloodseeker(this);
        }
    }
}
