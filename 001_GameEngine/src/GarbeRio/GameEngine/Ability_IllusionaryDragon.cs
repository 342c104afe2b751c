/*
 * Returns one target creature to its original owner's deck and has that player draw a card, gives
 * this card's owner a fixed gain of 3 resources, and opens the vacated node for deployment.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_IllusionaryDragon : Ability
	{
		public Ability_IllusionaryDragon(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}

		public Ability_IllusionaryDragon(Ability_IllusionaryDragon c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			if ((targetObjects == null) || (targetObjects.Count != 1)) return false;

			BeforeAbilityActivation(targetObjects);
			if (card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}

			Creature targetCard = targetObjects[0];
			Player OriginalOwner = card.Game.PlayerWithID(targetCard.OriginalOwner);

			// The gain of 3 resources and 0 domination goes to this card's owner before the target
			// is removed.
			pEffect = Customization.CreateResourceChange(3, 0);
			card.Game.PlayerWithID(card.Owner).ApplyPlayerEffect(pEffect, card);

			// The node is captured before Removed, while the target still reports it.
			Node node = targetCard.HostNode;
			targetCard.Removed();
			OriginalOwner.AddCardToDeck(new Deck.CardInfo(targetCard.CardClass, targetCard.CardID));
			card.Game.PlayController.DrawCards(OriginalOwner.PlayerID, 1, false);
			// Deployment opens for the side given by the target's Owner, while the deck insertion
			// and the draw use OriginalOwner; the two differ for a creature controlled by the
			// other player.
			if (targetCard.Owner == Player.PLAYER_ID.P1)
			{
				node.GetActiveStats().deployableForP1 = true;
			}
			else if (targetCard.Owner == Player.PLAYER_ID.P2)
			{
				node.GetActiveStats().deployableForP2 = true;
			}

			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_IllusionaryDragon (this);
		}
	}
}
