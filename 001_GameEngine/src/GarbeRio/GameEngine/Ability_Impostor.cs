/*
 * Swaps the host nodes of the owning creature and one other creature, leaves both exhausted with
 * no movement points used, and reports each move.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_Impostor : Ability
	{
		public Ability_Impostor(Card owner) : base(owner)
		{
		}

		public Ability_Impostor(Ability_Impostor c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			// A null list, any count other than one, or a target that is this card itself fails
			// before anything changes.
			if ((targetObjects == null) || targetObjects.Count != 1) return false;
			if (targetObjects[0] == card) return false;		//	targetObject is us, return

			Creature critter = card as Creature;
			Creature impersonated = targetObjects[0];
			Node node = critter.HostNode;
			Node imNode = impersonated.HostNode;
			// A target in a stronghold cannot be swapped with; the owner's own node is not
			// checked.
			if (imNode is Stronghold) return false;

			BeforeAbilityActivation(targetObjects);
			// A spell leaves the hand only when no trigger started the activation.
			if ((card is Spell) && trigger == null)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}

			// Both nodes are captured before any assignment, so each creature lands on the other's
			// former node.
			impersonated.HostNode = node;
			critter.HostNode = imNode;
			impersonated.HostNode = node;

			int? crittMovement = critter.GetActiveStats().movementPointsUsed;
			int? toilMovement = impersonated.GetActiveStats().movementPointsUsed;
			bool crittEx = critter.Exhausted;
			bool toilEx = impersonated.Exhausted;
			critter.GetActiveStats().movementPointsUsed = crittMovement;
			impersonated.GetActiveStats().movementPointsUsed = toilMovement;
			critter.Exhausted = crittEx;
			impersonated.Exhausted = toilEx;

			// Persistent stats are edited and applied as a replacement; for example, a unit that
			// had used 2 movement points ends with 0 and exhausted set to true.
			CreatureStats newCritterStats = critter.GetPersistentStats();
			newCritterStats.exhausted = true;
			newCritterStats.movementPointsUsed = 0;
			critter.ApplyEffectReplacing(newCritterStats);
			newCritterStats = impersonated.GetPersistentStats();
			newCritterStats.exhausted = true;
			newCritterStats.movementPointsUsed = 0;
			impersonated.ApplyEffectReplacing(newCritterStats);

            // Each move is reported with the creature's new host node.
            Customization.CreatureMovedToNode(card.Game, critter, critter.HostNode);
            Customization.CreatureMovedToNode(impersonated.Game, impersonated, impersonated.HostNode);

			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_Impostor (this);
		}
	}
}
