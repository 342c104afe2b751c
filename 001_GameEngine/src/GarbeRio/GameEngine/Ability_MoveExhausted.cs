/*
 * Moves the chosen sacrifice onto one target node and reports the move. The constructor marks the
 * sacrifice as required and sets targeting to a single sacrifice plus an adjacent node.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_MoveExhausted : Ability
	{
		public Ability_MoveExhausted(Card owner) : base(owner)
		{
			requiresSacrifice = true;
			babaYagaHack = true;
			targetType = TARGET.SINGLE_SACRIFICE_ADJACENT_NODE;
			cEffect = new CreatureEffect();
			cEffect.effect = new CreatureStats();
		}

		public Ability_MoveExhausted(Ability_MoveExhausted c) : base(c)
		{
		}

		public override bool ActivateNodeAbility (List<Node> targetObjects)
		{
			// A null list or any count other than one fails before the hooks run.
			if ((targetObjects == null) || (targetObjects.Count != 1)) return false;

			BeforeAbilityActivation(null);
			if ((card is Spell) && trigger == null)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}

			Creature recallTarget = chosenSacrifice as Creature;
			// The sacrifice is relocated rather than destroyed.
			recallTarget.HostNode = targetObjects[0];

            Customization.CreatureMovedToNode(card.Game, recallTarget, recallTarget.HostNode);
			// chosenSacrifice is cleared, so the next activation needs a new choice.
			chosenSacrifice = null;

			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_MoveExhausted (this);
		}
	}
}
