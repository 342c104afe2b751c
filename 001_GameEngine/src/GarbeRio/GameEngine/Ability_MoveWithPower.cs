/*
 * Moves the owning creature to one destination node as a fresh move. The creature is made
 * unexhausted with no movement used, checked against the node's entry rules and given its own
 * creature effect. It then fights any creature on the destination through CustomFight. It takes
 * the node only if the node is empty afterwards; otherwise only the node's move effects are
 * applied.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_MoveWithPower : Ability
	{

		public Ability_MoveWithPower(Card owner) : base(owner)
		{
		}

		public Ability_MoveWithPower(Ability_MoveWithPower c) : base(c)
		{
		}

		public override bool ActivateNodeAbility (List<Node> targetObjects)	//	this is the destination
		{
			if (targetObjects == null || (targetObjects.Count != 1)) return false;

			BeforeAbilityActivation(null);
			Creature critter = card as Creature;
			Creature target = targetObjects[0].Card;	//	destination node card, if there is one.

			// The old exhaustion and movement values are saved so they can be restored if entry is
			// refused.
			bool? old_exhaust = critter.GetActiveStats().exhausted;
			int? old_o_points = critter.GetActiveStats().movementPointsUsed;
			CreatureStats newpersistent_stats = critter.GetPersistentStats();
			newpersistent_stats.exhausted = false;
			newpersistent_stats.movementPointsUsed = 0;
			// The reset comes before CanEnterNode, so the check sees an unexhausted creature with
			// no movement used.
			critter.ApplyAbilityEffectReplacing(newpersistent_stats);
			
			if (!Customization.CanEnterNode(critter, targetObjects[0]))
			{
				//	this unit cannot legally enter the target node, so abort!
				newpersistent_stats.exhausted = old_exhaust;
				newpersistent_stats.movementPointsUsed = old_o_points;
				critter.ApplyAbilityEffectReplacing(newpersistent_stats);
				return false;
			}
			// A null cEffect skips this step; otherwise the effect is applied before the fight
			// starts, with the type choosing the additive or the replacing path.
			if (cEffect != null)
			{
				if (cEffect.type == CreatureEffect.TYPE.ADDITIVE)
				{
					critter.ApplyAbilityEffectAdditive(cEffect.effect);
				}
				else if (cEffect.type == CreatureEffect.TYPE.REPLACE)
				{
					critter.ApplyAbilityEffectReplacing(cEffect.effect, false);
				}
			}
			
			// The fight's return value is not used; ActivateNodeAbility returns true whenever
			// entry was allowed.
			CustomFight(critter, target, targetObjects[0]);
			
			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_MoveWithPower (this);
		}

		/// <summary>
		/// Runs the attack triggers, resolves the fight, and fires the matching KILLED_ENEMY and
		/// FIGHT_OVER triggers. Only an attacker win, no defender, or a fight skipped because a
		/// unit left play falls through to placing the creature. Every path returns the result of
		/// RW(true).
		/// </summary>
		private bool CustomFight(Creature critter, Creature defender, Node toNode)
		{
			if (defender != null)
			{
				// previousAttackedUnit is set before the triggers, so any trigger that reads it,
				// as Doppelganger does, sees this defender.
				critter.previousAttackedUnit = defender;
				critter.Trigger(GameConstants.Trigger.ATTACKS);
				defender.Trigger(GameConstants.Trigger.ATTACKED);
				critter.CheckData();
				defender.CheckData();
				// In the removed case, no fight runs and control falls through to the placement
				// step below.
				if (critter.IsDestroyed || defender.IsDestroyed || critter.HostNode == null || defender.HostNode == null)
				{
					// Do nothing because one or more of the units has been removed in one of the triggers.
				}
				else
				{
                    card.Game.PlayController.FireFightStartingEvent();
					Customization.FightEventHelper fh1, fh2;
					// The defender is passed first and the attacker second.
					Customization.FIGHT_RESULT res = Customization.ResolveFight(defender, critter, out fh1, out fh2);
					critter.Trigger(GameConstants.Trigger.AFTER_FIGHT);
					defender.Trigger(GameConstants.Trigger.AFTER_FIGHT);
					critter.CheckData();
					defender.CheckData();

					// Only ATTACKER_WINS falls through to placement; NOT_OVER, DEFENDER_WINS and
					// any other result return early without moving the creature.
					if (res == Customization.FIGHT_RESULT.ATTACKER_WINS)
					{
						critter.Trigger(GameConstants.Trigger.KILLED_ENEMY);
						critter.Trigger(GameConstants.Trigger.FIGHT_OVER);
						critter.CheckData();
					}
					else if (res == Customization.FIGHT_RESULT.NOT_OVER)
					{
                        // On NOT_OVER both units get FIGHT_OVER and the attack is finished, but
                        // the attacker stays where it was.
                        critter.Trigger(GameConstants.Trigger.FIGHT_OVER);
                        defender.Trigger(GameConstants.Trigger.FIGHT_OVER);
						Customization.CreatureFinishedAttack(critter);
						return card.Game.PlayController.RW(true);
					}
					else if (res == Customization.FIGHT_RESULT.DEFENDER_WINS)
					{
						defender.Trigger(GameConstants.Trigger.KILLED_ENEMY);
						defender.Trigger(GameConstants.Trigger.FIGHT_OVER);
						return card.Game.PlayController.RW(true);
					}
					else
					{
						// Any other result fires KILLED_ENEMY on both units.
						critter.Trigger(GameConstants.Trigger.KILLED_ENEMY);
						defender.Trigger(GameConstants.Trigger.KILLED_ENEMY);
						return card.Game.PlayController.RW(true);
					}
				}
			}
			else
			{
				critter.CheckData();
			}
			
			// If the defender still holds the node after a win, the creature does not enter; only
			// the node's move effects are applied to it.
			if (toNode.Card == null)
			{
				critter.HostNode = toNode;
                Customization.CreatureMovedToNode(critter.Game, critter, toNode);
				critter.Trigger(GameConstants.Trigger.MOVED);
			}
			else
			{
				Customization.CreatureMovedToNodeEffect(critter, toNode);
			}
			
			// Fire a fight over event
			if (AIExtensions.OkToFireEvents())
			{
	            card.Game.PlayController.FireFightOverEvent();
			}
			// WasDeployed is cleared on every path that reaches placement.
			critter.WasDeployed = false;
			
			return card.Game.PlayController.RW(true);	
		}
	}
}
