/*
 * Moves the owning creature onto one friendly node and reports the move. The constructor sets
 * friendly-node targeting and a node effect flagged for empty nodes only.
 */
using UnityEngine;
using System.Collections.Generic;
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
	public class Ability_MoveUnitToConqueredNode : Ability
	{
		
		public Ability_MoveUnitToConqueredNode(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
			nEffect = new NodeEffect();
			nEffect.onlyEmptyNodes = true;
			targetType = TARGET.FRIENDLY_NODE;
		}
		
		public Ability_MoveUnitToConqueredNode(Ability_MoveUnitToConqueredNode c) : base(c)
		{
		}
		
		public override bool ActivateNodeAbility (List<Node> targetObjects)
		{
			// A null list or any count other than one returns false before any hook runs.
			if (targetObjects == null || targetObjects.Count != 1) return false;
			BeforeAbilityActivation(null);
			// A spell started by a trigger stays in the hand.
			if ((card is Spell) && trigger == null)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}

			Creature moveTarget = card as Creature;
			// The move is a direct host-node assignment; no fight or entry check runs here.
			moveTarget.HostNode = targetObjects[0];

            Customization.CreatureMovedToNode(card.Game, moveTarget, moveTarget.HostNode);

			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_MoveUnitToConqueredNode (this);
		}
	}
}
