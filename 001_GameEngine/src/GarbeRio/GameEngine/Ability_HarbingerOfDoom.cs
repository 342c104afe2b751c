/*
 * Deals one damage to each creature on the nodes adjacent to the owning creature, then runs the
 * base creature ability with an additive effect whose strength equals the owner's current power.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_HarbingerOfDoom : Ability
	{
		public Ability_HarbingerOfDoom(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.effect = new CreatureStats();
			cEffect.okIfInStronghold = true;
			cEffect.type = CreatureEffect.TYPE.ADDITIVE;
		}

		public Ability_HarbingerOfDoom(Ability_HarbingerOfDoom c) : base(c)
		{
		}

		public override object Clone ()
		{
			return new Ability_HarbingerOfDoom(this);
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			// The single target must be the owning creature itself; anything else fails before any
			// damage is dealt.
			if ((targetObjects == null) || (targetObjects.Count != 1) || (targetObjects[0] != (card as Creature))) return false;

			Creature creature = card as Creature;
			CreatureStats weakerStats = new CreatureStats();
			weakerStats.damageTaken = 1;
			List<Node> nodes = card.Game.Grid.AdjacentNodesTo(creature.HostNode, false);
			for (int i = 0; i < nodes.Count; ++i)
			{
				// Creatures of either side are hit; adjacent nodes without a card are skipped.
				Creature c = nodes[i].Card;
				if (c != null)
				{
					c.ApplyAbilityEffectAdditive(weakerStats);
					c.CheckData();
				}
			}
			// Power is read after the damage pass and written into the shared effect on each
			// activation; for example, power 3 sets strength 3.
			cEffect.effect.strength = creature.GetActiveStats().Power;
			return base.ActivateCreatureAbility(targetObjects);
		}
	}
}
