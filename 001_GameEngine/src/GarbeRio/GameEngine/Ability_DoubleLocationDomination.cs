/*
 * Gives the owning creature's player the domination that the creature's current node yields for
 * them again, through the base player ability; a creature in a stronghold fails.
 */
using UnityEngine;

namespace GarbeRio.GameEngine
{
	public class Ability_DoubleLocationDomination : Ability
	{
		public Ability_DoubleLocationDomination(Card owner) : base(owner)
		{
		}

		public Ability_DoubleLocationDomination(Ability_DoubleLocationDomination c) : base(c)
		{
		}

		public override bool ActivatePlayerAbility ()
		{
			Creature creature = card as Creature;
			if (creature.HostNode is Stronghold) return false;

			// The node's domination goes in the second argument with 0 resources, so a node worth
			// 2 domination yields a change of (0, 2).
			int nodeDomination = creature.HostNode.GetDominationForPlayer(card.Owner);
			pEffect = Customization.CreateResourceChange(0, nodeDomination);
			return base.ActivatePlayerAbility();
		}

		public override object Clone ()
		{
			return new Ability_DoubleLocationDomination (this);
		}
	}
}
