/*
 * Needs a chosen sacrifice. Once one is set, each friendly target gets this ability's creature
 * effect and a card-text entry. Each enemy target is barred from conquering and is marked with the
 * LUNAR_ECLIPSE status and a debuff entry. The sacrifice is destroyed at the end when one is
 * required.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace GarbeRio.GameEngine
{
	public class Ability_LunarEclipse : Ability
	{
		/// <summary>
		/// Effect for enemy targets; its stats are rebuilt at the start of every activation with
		/// canConquer set to false.
		/// </summary>
		private CreatureEffect cEffectOpponent = new CreatureEffect();

		public Ability_LunarEclipse(Card owner) : base(owner)
		{
		}

		public Ability_LunarEclipse(Ability_LunarEclipse c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			cEffectOpponent.effect = new CreatureStats();
			cEffectOpponent.effect.canConquer = false;

			// With no sacrifice this returns false before anything is paid, and a spell stays in
			// the hand.
			if (chosenSacrifice == null)
			{
				return false;
			}
		
			BeforeAbilityActivation(targetObjects);
			if (card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}

			// A null target list skips the target pass but still reaches the sacrifice step and
			// returns true; null entries are skipped.
			if (targetObjects != null)
			{
				foreach(Creature target in targetObjects)
				{
					if (target == null)
					{
					}
					else if (target.Owner == card.Owner)
					{
						target.ApplyAbilityEffectAdditive(cEffect.effect);
						// Friendly targets receive the card text as their persistent-effect entry,
						// while enemy targets receive the entry built below.
						target.persistentEffectList.Add(card.GetCardText());
						AddedEffect(card.GetCardText());
					}
					else
					{
						target.ApplyAbilityEffectAdditive(cEffectOpponent.effect);
                        // The LUNAR_ECLIPSE status is written into both the persistent and the
                        // active stats.
                        target.GetPersistentStats().pStatus = CreatureStats.PERSISTENT_STATUS.LUNAR_ECLIPSE;
                        target.GetActiveStats().pStatus = CreatureStats.PERSISTENT_STATUS.LUNAR_ECLIPSE;
						// The entry names this card's class, is marked as not a buff, and carries
						// the does_not_conquer header with an empty effect text.
						CardManager.JsonCard jc = new CardManager.JsonCard();
						jc.ability = new List<CardManager.JsonAbility>();
						jc.ability.Add(new CardManager.JsonAbility());
						jc.card = card.CardClass;
						jc.ability[0].isBuff = false;
						jc.ability[0].persistentEffectHeader = "[does_not_conquer]";
						jc.ability[0].persistentEffect = String.Empty;
						target.persistentEffectList.Add(jc);
						AddedEffect(jc.ability[0].isBuff);
					}
				}
			}
			
			// The sacrifice is destroyed last, after the targets, and only when requiresSacrifice
			// is set; otherwise the chosen unit stays in play.
			if (requiresSacrifice)
			{
				if (chosenSacrifice != null)
				{
					chosenSacrifice.Destroyed();
				}
			}
			
			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_LunarEclipse (this);
		}
	}
}
