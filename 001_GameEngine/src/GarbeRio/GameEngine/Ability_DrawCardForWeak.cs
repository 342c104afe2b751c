/*
 * Runs the base player ability only when the most recently deployed unit cost 3 resources or less.
 */
using UnityEngine;

namespace GarbeRio.GameEngine
{
	public class Ability_DrawCardForWeak : Ability
	{
		public Ability_DrawCardForWeak(Card owner) : base(owner)
		{
		}

		public Ability_DrawCardForWeak(Ability_DrawCardForWeak c) : base(c)
		{
		}

		public override bool ActivatePlayerAbility ()
		{
			Creature previous = card.Game.PreviousUnitDeployed;
			if (previous == null) return false;
			
			// A cost of exactly 3 still qualifies; when no unit has been deployed, or the cost is
			// 4 or more, the base ability never runs.
			return previous.ResourceCost <= 3 && base.ActivatePlayerAbility();
		}

		public override object Clone ()
		{
			return new Ability_DrawCardForWeak (this);
		}
	}
}
