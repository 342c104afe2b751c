/*
 * Turns the owning creature into a copy of a target creature's card class once the base creature
 * ability succeeds. Abilities come from a fresh copy owned by this creature's owner, and
 * persistent stats come from that copy. Power, damage and exhaustion carry over from the creature
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace GarbeRio.GameEngine
{
	public class Ability_Mimic : Ability
	{
		public Ability_Mimic(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}

		public Ability_Mimic(Ability_Mimic c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			// Any count other than one throws, an empty list included.
			if (targetObjects.Count != 1)
			{
				throw new Exception("Ability given too many targets.");
			}
			
			Card targetCard = targetObjects[0];

			// A null target throws before the base ability runs.
			if (targetCard == null || !(targetCard is Creature))
			{
				throw new Exception("Ability target is of a wrong type.");
			}

			Creature critter = card as Creature;
			// If the base ability fails, the method returns false with the creature unchanged.
			bool beforeAbilitySucceeded = base.ActivateCreatureAbility(targetObjects);
			if (!beforeAbilitySucceeded) return false;
			
			// The creature is detached from its node while its abilities are replaced, then put
			// back on the same node.
			Node node = critter.HostNode;
			critter.HostNode = null;
            critter.ClearAllAbilitiesAndEffects();	
			Creature copyOfCard = CardManager.GetCopyOfCard(targetCard.CardClass) as Creature;
			copyOfCard.NewOwner(critter.Owner);
					
			critter.CopyAbilitiesFrom(copyOfCard);
			critter.HostNode = node;

			CreatureStats newStats = copyOfCard.GetPersistentStats().MakeCopy();
			// Power and damage come from persistent stats, whereas Doppelganger reads active
			// stats; null values become 0.
			newStats.strength = critter.GetPersistentStats().Power.HasValue ? critter.GetPersistentStats().Power.Value : 0;
			newStats.damageTaken = critter.GetPersistentStats().damageTaken.HasValue ? critter.GetPersistentStats().damageTaken.Value : 0;
			newStats.exhausted = critter.Exhausted;
            critter.SpecialFeatureDescriptionKey = copyOfCard.SpecialFeatureDescriptionKey;
			critter.ApplyAbilityEffectReplacing(newStats);
			critter.CardClass = copyOfCard.CardClass;
			critter.CheckData();
			// An earlier reason such as DOPPELGANGER is kept; MIMIC is recorded only while the
			// reason is still UNKNOWN.
			if (critter.reasonForClassChange == Card.ClassChangeReason.UNKNOWN)
			{
				critter.reasonForClassChange = Card.ClassChangeReason.MIMIC;
			}
			return true;
		}

		public override object Clone ()
		{
			return new Ability_Mimic (this);
		}
	}
}
