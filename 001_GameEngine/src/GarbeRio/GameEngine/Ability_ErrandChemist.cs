/*
 * Deals one damage to a single target creature and, if that damage does not destroy it, gives it
 * one extra strength.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace GarbeRio.GameEngine
{
	public class Ability_ErrandChemist : Ability
	{
		public Ability_ErrandChemist(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}

		public Ability_ErrandChemist(Ability_ErrandChemist c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			BeforeAbilityActivation(targetObjects);
			// The before hook and hand removal run ahead of the target checks below, so a rejected
			// target throws after both have happened.
			if (card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}

			// Any count other than one throws, an empty list included.
			if (targetObjects.Count != 1)
			{
				throw new Exception("Ability given too many targets.");
			}
			
			Creature targetCard = targetObjects[0];
			
			if (targetCard == null || !(targetCard is Creature))
			{
				throw new Exception("Ability target is of a wrong type.");
			}
			
			CreatureStats newCeff = new CreatureStats();
			newCeff.damageTaken = 1;
			targetCard.ApplyAbilityEffectAdditive(newCeff);
			// CheckData runs before IsDestroyed is read, so the destruction test follows the new
			// damage; a destroyed target gets no strength.
			targetCard.CheckData();
			
			if (!targetCard.IsDestroyed)
			{
				CreatureStats newCeff2 = new CreatureStats();
				newCeff2.strength = 1;
				targetCard.ApplyAbilityEffectAdditive(newCeff2);
			}
			
			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_ErrandChemist (this);
		}
	}
}
