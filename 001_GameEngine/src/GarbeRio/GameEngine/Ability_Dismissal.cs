/*
 * Sends one creature back to its original owner: it is removed from play, added to that player's
 * deck, and that player draws one card. The emptied node then opens for the original owner, with
 * one free deployment that leaves the deployed unit exhausted.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_Dismissal : Ability
	{
		public Ability_Dismissal(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = false;
			cEffect.effect = new CreatureStats();
			pEffect = new PlayerEffect();
			pEffect.pEffect = new PlayerStats();
		}

		public Ability_Dismissal(Ability_Dismissal c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			// A null list or any count other than one fails before the hooks run or a spell leaves
			// the hand.
			if ((targetObjects == null) || (targetObjects.Count != 1)) return false;

			BeforeAbilityActivation(targetObjects);
			if (card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}

			Creature creature = targetObjects[0];

			// The player is looked up by OriginalOwner, so a creature now controlled by the other
			// side still goes back to the player who started with it.
			Player OriginalOwner = card.Game.PlayerWithID(creature.OriginalOwner);

			// The node and its stats are captured before Removed, while the creature still reports
			// its host node.
			Node node = creature.HostNode;
			NodeStats nodeStats = node.GetActiveStats();
			PlayerStats pStats = card.Game.PlayerWithID(creature.OriginalOwner).PlayerStats;
			
			creature.Removed();
			OriginalOwner.AddCardToDeck(new Deck.CardInfo(creature.CardClass, creature.CardID));
			card.Game.PlayController.DrawCards(OriginalOwner.PlayerID, 1, false);

			// The node is opened to the original owner, who gets the free deployment.
			if (creature.OriginalOwner == Player.PLAYER_ID.P1)
			{
				node.GetActiveStats().deployableForP1 = true;
			}
			else if (creature.OriginalOwner == Player.PLAYER_ID.P2)
			{
				node.GetActiveStats().deployableForP2 = true;
			}
			// The free deployment count is set to 1 rather than added to, so an earlier pending
			// value is overwritten and does not stack.
			pStats.deployUnitsForFree = 1;
			nodeStats.deployableForOwnerButExhausts = true;
			node.GetActiveStats().deployableForFree = true;

			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_Dismissal (this);
		}
	}
}
