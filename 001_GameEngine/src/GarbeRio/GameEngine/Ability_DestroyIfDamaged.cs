/*
 * Destroys every target creature that has taken any damage and leaves undamaged ones alone,
 * between the usual before and after activation hooks.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_DestroyIfDamaged : Ability
	{
		public Ability_DestroyIfDamaged(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}

		public Ability_DestroyIfDamaged(Ability_DestroyIfDamaged c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			BeforeAbilityActivation(targetObjects);
			// A spell leaves its owner's hand during activation, before any target is examined.
			if (card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}

			foreach (Creature creature in targetObjects)
			{
				// A creature with DamageTaken of exactly 0 is spared; an empty target list
				// destroys nothing and still returns true.
				if (creature.DamageTaken > 0)
				{
					creature.Destroyed();
				}
			}

			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_DestroyIfDamaged (this);
		}
	}
}
