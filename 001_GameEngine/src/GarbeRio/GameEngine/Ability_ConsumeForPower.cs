using System.Collections.Generic;
using UnityEngine;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Jackal ability - Jackal combines with target and gains it's power until the end of the turn
	/// </summary>
	public class Ability_ConsumeForPower : Ability
	{
		public Ability_ConsumeForPower(Card owner) : base(owner)
		{
		}

		public Ability_ConsumeForPower(Ability_ConsumeForPower c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility(List<Creature> targetObjects)
		{
            if(targetObjects == null)
            {
                return false;
            }

            // Only targets that can be targeted add Power. A null Power makes the sum null, which
            // skips the history entries and sets strength to null.
            int? combinedPower = 0;

            foreach(var target in targetObjects)
            {
                if(target.GetActiveStats().canBeTargeted == true)
                {
                    combinedPower = combinedPower + target.GetActiveStats().Power;
                }
            }

            // The first base call uses the configured effect on the targets. The second applies
            // the summed Power to this creature.
            base.ActivateCreatureAbility(targetObjects);

            // One history entry is added per point of Power beyond the first. Example: a combined
            // Power of 3 adds 2 entries.
            for(int i = 1; combinedPower.HasValue && i < combinedPower; ++i)
            {
                //Create a new card entry in the history log for each instance of power rundup
                (card as Creature).persistentEffectList.Add(card.GetCardText());
            }

            cEffect.destroysTarget = false; //This needs to be set to false because if one of the cards is still alive the history log will break otherwise.
            cEffect.effect.strength = combinedPower;

            var singleTarget = new List<Creature>();
            singleTarget.Add(card as Creature);

            base.ActivateCreatureAbility(singleTarget);
			return true;
		}

		public override object Clone()
		{
			return new Ability_ConsumeForPower(this);
		}
	}
}
