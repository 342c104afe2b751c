/*
 * Gives the owning creature's player the resources that the creature's current node yields for
 * them again, through the base player ability; a creature in a stronghold fails.
 */
using UnityEngine;

namespace GarbeRio.GameEngine
{
	public class Ability_DoubleLocationResources : Ability
	{
		public Ability_DoubleLocationResources(Card owner) : base(owner)
		{
		}

		public Ability_DoubleLocationResources(Ability_DoubleLocationResources c) : base(c)
		{
		}

		public override bool ActivatePlayerAbility ()
		{
			Creature creature = card as Creature;
			if (creature.HostNode is Stronghold) return false;
			
			// The node's resources fill the first argument with 0 domination, so a node giving 3
			// resources yields a change of (3, 0).
			int nodeResources = creature.HostNode.GetResourceForPlayer(card.Owner);
			pEffect = Customization.CreateResourceChange(nodeResources, 0);
			return base.ActivatePlayerAbility();
		}

		public override object Clone ()
		{
			return new Ability_DoubleLocationResources (this);
		}
	}
}
