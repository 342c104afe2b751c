/*
 * Sends one target creature back to its original owner's deck and draws that player a card. It
 * then puts this ability's node effect on the vacated node and gives that owner one free,
 * non-optional deployment there that leaves the unit exhausted.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_MasterYuMing : Ability
	{
		public Ability_MasterYuMing(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = false;
			cEffect.effect = new CreatureStats();
		}

		public Ability_MasterYuMing(Ability_MasterYuMing c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			// A null list or any count other than one fails before the hooks run.
			if ((targetObjects == null) || (targetObjects.Count != 1)) return false;

			BeforeAbilityActivation(targetObjects);
			if (card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}

			Creature targetCard = targetObjects[0];
			Player OriginalOwner = card.Game.PlayerWithID(targetCard.OriginalOwner);

			// The node is captured before Removed, while the target still reports it.
			Node node = targetCard.HostNode;
			targetCard.Removed();
			OriginalOwner.AddCardToDeck(new Deck.CardInfo(targetCard.CardClass, targetCard.CardID));
			card.Game.PlayController.DrawCards(OriginalOwner.PlayerID, 1, false);

			// nEffect is attached to the node first; its onlyDeployedCreature and EffectParent
			// fields are set afterwards on the same object.
			node.AddEffect(nEffect);
			NodeStats nodeStats = node.GetActiveStats();
			nEffect.onlyDeployedCreature = true;
			nEffect.EffectParent = card;
			// Only the original owner, who gets the free deployment, may deploy on the node again.
			if (targetCard.OriginalOwner == Player.PLAYER_ID.P1)
			{
				nodeStats.deployableForP1 = true;
			}
			else if (targetCard.OriginalOwner == Player.PLAYER_ID.P2)
			{
				nodeStats.deployableForP2 = true;
			}
			// Both counts are set to 1 rather than added to, so earlier values are overwritten.
			PlayerStats pstats = card.Game.PlayerWithID(targetCard.OriginalOwner).PlayerStats;
			pstats.deployUnitsForFree = 1;
			pstats.nonOptionalDeployment = 1;
			nodeStats.deployableForOwnerButExhausts = true;
			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_MasterYuMing (this);
		}
	}
}
