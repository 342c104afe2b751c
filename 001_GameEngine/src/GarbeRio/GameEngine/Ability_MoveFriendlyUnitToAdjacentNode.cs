/*
 * Works in two steps through the shared chosenSacrifice field. The first Activate asks for a
 * friendly creature. Once one is chosen, the next Activate targets an adjacent node, and
 * ActivateNodeAbility moves that creature there and clears the choice.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_MoveFriendlyUnitToAdjacentNode : Ability
	{
		
		public Ability_MoveFriendlyUnitToAdjacentNode(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
			nEffect = new NodeEffect();
			// The node effect is flagged for empty nodes only.
			nEffect.onlyEmptyNodes = true;
		}
		
		public Ability_MoveFriendlyUnitToAdjacentNode(Ability_MoveFriendlyUnitToAdjacentNode c) : base(c)
		{
		}
		
		public override bool Activate()
		{
			// With no choice yet, the sacrifice-required event fires so that a friendly creature
			// can be picked.
			if (chosenSacrifice == null)
			{
				requiresSacrifice = true;
				targetType = TARGET.FRIENDLY_CREATURE;
                FireSacrificeRequiredEvent();
			}
			else
			{
				// With a creature chosen, targeting switches to adjacent nodes and the sacrifice
				// requirement is dropped.
				targetType = TARGET.ANY_ADJACENT_NODE;
				requiresSacrifice = false;
			}
			
			return base.Activate();
		}

		public override bool ActivateNodeAbility (List<Node> targetObjects)
		{
			// A null list or any count other than one fails before the hooks run.
			if ((targetObjects == null) || targetObjects.Count != 1) return false;
			BeforeAbilityActivation(null);
			if ((card is Spell) && trigger == null)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}
			Node toNode = targetObjects[0];
			Creature target = chosenSacrifice as Creature;
			target.HostNode = toNode;
			// Clearing the choice makes the next Activate start again from the first step.
			chosenSacrifice = null;

            Customization.CreatureMovedToNode(card.Game, target, toNode);

			AfterAbilityActivation();
			return true;
		}

		
		public override object Clone ()
		{
			return new Ability_MoveFriendlyUnitToAdjacentNode (this);
		}
	}
}
