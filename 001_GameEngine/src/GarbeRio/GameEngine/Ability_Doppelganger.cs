/*
 * Turns the owning creature into a copy of the last unit it attacked. Its abilities are swapped
 * for those of a fresh copy of that unit's card class, owned by this creature's owner. It takes
 * the copy's persistent stats but keeps its own current power, damage and exhaustion.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_Doppelganger : Ability
	{
		public Ability_Doppelganger(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}

		public Ability_Doppelganger(Ability_Doppelganger c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			if ((targetObjects == null) || targetObjects.Count != 1) return false;

			Creature critter = card as Creature;
			Creature defender = critter.previousAttackedUnit;
			// A device cannot be copied; the ability fails before any hook runs.
			if (defender.IsDevice) return false;
			
			BeforeAbilityActivation(targetObjects);

			// Active stats are read before abilities and effects are cleared, so power and damage
			// reflect the creature at the moment of activation.
			CreatureStats stats = critter.GetActiveStats();
			Node node = critter.HostNode;
			// The creature is detached from its node while its abilities are replaced, then put
			// back on the same node.
			critter.HostNode = null;
            critter.ClearAllAbilitiesAndEffects();	

			Creature copyOfCard = CardManager.GetCopyOfCard(defender.CardClass) as Creature;
			copyOfCard.NewOwner(critter.Owner);
			critter.CopyAbilitiesFrom(copyOfCard);
			critter.HostNode = node;

			CreatureStats newStats = copyOfCard.GetPersistentStats().MakeCopy();
			// A null Power or damageTaken becomes 0; for example, power 4 with no damage recorded
			// gives the copy strength 4 and damageTaken 0.
			newStats.strength = stats.Power.HasValue ? stats.Power.Value : 0;
			newStats.damageTaken = stats.damageTaken.HasValue ? stats.damageTaken.Value : 0;
			newStats.exhausted = critter.Exhausted;
			critter.ApplyAbilityEffectReplacing(newStats);
            critter.SpecialFeatureDescriptionKey = copyOfCard.SpecialFeatureDescriptionKey;
			// The reason is always overwritten here, whereas Mimic records its reason only while
			// the reason is still UNKNOWN.
			critter.reasonForClassChange = Card.ClassChangeReason.DOPPELGANGER;
			critter.CardClass = defender.CardClass;
			critter.CheckData();

			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_Doppelganger (this);
		}
	}
}
