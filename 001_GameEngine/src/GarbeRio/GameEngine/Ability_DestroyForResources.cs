/*
 * Destroys one target creature through the base creature-ability path, then gives that creature's
 * owner a player effect built from the creature's resource cost.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_DestroyForResources: Ability
	{
		public Ability_DestroyForResources(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.destroysTarget = true;
			cEffect.okIfInStronghold = true;
			cEffect.type = CreatureEffect.TYPE.REPLACE;
			cEffect.effect = new CreatureStats();
		}

		public Ability_DestroyForResources(Ability_DestroyForResources c): base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			// Exactly one target is accepted; any other count returns false before the base
			// ability runs.
			if (targetObjects.Count != 1) return false;
			
			Creature targetCard = targetObjects[0];
			// The target reference is taken before the base call, and its ResourceCost and Owner
			// are read after it; the effect goes to the target's owner, not to this card's owner.
			bool success = base.ActivateCreatureAbility (targetObjects);
			if (success)
			{
				pEffect = Customization.CreateResourceChange(targetCard.ResourceCost, 0);
				pEffect.source = targetCard;
				card.Game.PlayerWithID(targetCard.Owner).ApplyPlayerEffect(pEffect, card);
			}
			return success;
		}
		
		public override object Clone ()
		{
			return new Ability_DestroyForResources (this);
		}
	}
}
