/*
 * Holds the game's rules as static methods that other game objects call: fight resolution,
 * deployment legality and cost, movement and conquest of nodes, start-of-turn resets and card
 * draws, and checks on whether abilities, spells and targets can be used. A fight runs
 * ResolveFight, which calls CheckFightResult twice (each pass calls CheckForFightWinner) and then
 * ApplyFightEffects. A deployment runs CanDeployToNode, then PlayerDeploysCreature, CalculateCost
 * and ApplyPlayerEffect. Checks mostly read active stats, while changes go to persistent stats
 * followed by NeedsUpdate = true. Every static event raised here is guarded by
 * AIExtensions.OkToFireEvents(), and the static tutorial flags steer NewTurn's card-draw rules.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Only static members, so all rule state is either in the game objects passed in or in the
	/// static tutorial flags and events below, shared by every game in the process.
	/// </summary>
	public class Customization
	{
		/*******************************/
		// Unity Event Declarations    //
		/*******************************/
		
		public static bool tutorialGameStarted = false;
		/// <summary>
		/// NewTurn uses the tutorial draw rules only when tutorialGameStarted is true and at least
		/// one of tutorialOne, tutorialTwo or tutorialThree is set; otherwise the normal rules
		/// apply.
		/// </summary>
		public static bool tutorialOne = false;
		public static bool tutorialTwo = false;
		public static bool tutorialThree = false;
		
		/// <summary>
		/// Damage one creature receives in a fight, split by the phase it lands in (quick, normal,
		/// slow). It is a struct, so each assignment, event argument or method parameter gets its
		/// own copy; the ref parameters of CheckForFightWinner are what let that method change the
		/// caller's values.
		/// </summary>
		public struct FightEventHelper
		{
			public int quick;
			public int normal;
			public int slow;
			// The unit's health before and after the fight's damage.
			public int healthBefore;
			public int healthAfter;
			
			/// <summary>
			/// Sum of all three phases; ApplyFightEffects adds it to damageTaken and ResolveFight
			/// subtracts it from HPLeft for healthAfter.
			/// </summary>
			public int Total
			{
				get { return quick + normal + slow; }
			}
			
			/// <summary>
			/// Needed because toughness is subtracted from strike power: a strike of 2 against
			/// toughness 3 gives -1, which becomes 0 here rather than healing the target.
			/// </summary>
			public void ClampNonNegative()
			{
				if (quick < 0)
					quick = 0;
				if (normal < 0)
					normal = 0;
				if (slow < 0)
					slow = 0;
			}
		}
		
		/// <summary>
		/// Every event except PlayerMoved starts with an empty handler, so raising it with no
		/// subscribers is a no-op instead of a null delegate call.
		/// </summary>
		public static event Action<Creature, FightEventHelper, Creature, FightEventHelper> FightEvent = (a, b, c, d) => {};
		public delegate void PlayerMadeMoveEvent();
		/// <summary>
		/// Unlike the events around it, this one has no empty default handler, so invoking it with
		/// no subscribers throws a NullReferenceException.
		/// </summary>
		public static event PlayerMadeMoveEvent PlayerMoved;
		/// <summary>
		/// Raised by ConquerNode with the node's owner as it was before the move conquers it.
		/// </summary>
		public static event Action<Creature, Node, Node.NodeOwner> UnitMovedToNode = (a, b, c) => {};
		public static event Action<Player, PlayerEffect> PlayerReceivedEffectEvent = (a, b) => {};
		public static event Action<Player, PlayerEffect, Node> PlayerReceivedEffectFromNodeEvent = (a, b, c) => {};
		public static event Action<Player, PlayerEffect, Creature> PlayerReceivedEffectFromCreatureEvent = (a, b, c) => {};
		public static event Action<Player, PlayerEffect, Spell> PlayerReceivedEffectFromSpellEvent = (a, b, c) => {};
		public static event Action<Creature> CreatureConqueredStronghold = (a) => {};

		/******************/
		/* Game Events    */
		/******************/
		
		public enum FIGHT_RESULT { ATTACKER_WINS=0, DEFENDER_WINS=1, TIE=2, NOT_OVER }
		/// <summary>
		/// The parameter order is defender then attacker, the reverse of CheckFightResult. The
		/// first pass computes damage without toughness, and that is the damage ApplyFightEffects
		/// writes to stats. The second pass includes toughness; its values are reported to
		/// FightEvent and the quest trigger and give the returned result. Both passes get the same
		/// TakesDamage flags, so they pick the same strike phases and cut off the same phases when
		/// a side dies early.
		/// </summary>
		public static FIGHT_RESULT ResolveFight(Creature defender, Creature attacker, out FightEventHelper attackerDamageWithToughness, out FightEventHelper defenderDamageWithToughness)
		{
			//do this to account for toughness here but not in check
			FightEventHelper attackerDamageNT;
			FightEventHelper defenderDamageNT;
			// Result is discarded; only the no-toughness damage values are kept from this pass.
			CheckFightResult(attacker, defender, out attackerDamageNT, out defenderDamageNT, false, attacker.TakesDamage(defender, true), defender.TakesDamage(attacker, false));
			FIGHT_RESULT result = CheckFightResult(attacker, defender, out attackerDamageWithToughness, out defenderDamageWithToughness, true, attacker.TakesDamage(defender, true), defender.TakesDamage(attacker, false));
			// healthAfter is not clamped: with HPLeft 3 and a Total of 5 it becomes -2.
			attackerDamageWithToughness.healthBefore = attacker.HPLeft;
			attackerDamageWithToughness.healthAfter = attacker.HPLeft - attackerDamageWithToughness.Total;
			defenderDamageWithToughness.healthBefore = defender.HPLeft;
			defenderDamageWithToughness.healthAfter = defender.HPLeft - defenderDamageWithToughness.Total;
					
			// AI triggers
			if (AIExtensions.OkToFireEvents())
				FightEvent(attacker, attackerDamageWithToughness, defender, defenderDamageWithToughness);

			// Runs after the event so listeners see the fight before any creature is destroyed by
			// alwaysDestroys.
			ApplyFightEffects(attacker, defender, attackerDamageNT, defenderDamageNT);

			// Quests react only to real fights; a creature or game flagged AI_COPY skips the
			// trigger.
			if (attacker.AI_COPY == false && attacker.Game.AI_COPY == false)
				QuestManager.Instance.Trigger(QuestManager.Triggers.FIGHT, new object[] { attacker, attackerDamageWithToughness, defender, defenderDamageWithToughness, result });
			return result;
		}

		/// <summary>
		/// Each creature strikes at most once, in one of three phases. The attacker strikes quick
		/// if actsFirstWhenAttacking, otherwise normal if actsLastWhenAttacking is false, or slow
		/// if it is true; the defender follows the same pattern with its defending flags. Damage to
		/// a side equals the opponent's StrikePower, and the with-toughness copy subtracts the
		/// receiver's toughness (null counts as 0). Example: StrikePower 3 against toughness 1
		/// gives 3 raw and 2 with toughness. The quick block must run first because it sets the
		/// flags that stop a second strike later.
		/// </summary>
		public static FIGHT_RESULT CheckFightResult(Creature attacker, Creature defender, out FightEventHelper attackerDamage, out FightEventHelper defenderDamage, bool accountForToughness,
			bool attackerTakesDamage = true, bool defenderTakesDamage = true)
		{
			CreatureStats dStats = defender.GetActiveStats();
			CreatureStats aStats = attacker.GetActiveStats();
			
			// Despite their names, these flags mean "this side's incoming damage is settled": true
			// when the side takes no damage at all, or once the opponent has already struck it in
			// the quick phase.
			bool defenderSuppliesDamage = !defenderTakesDamage;
			bool attackerSuppliesDamage = !attackerTakesDamage;
			attackerDamage = new FightEventHelper();
			defenderDamage = new FightEventHelper();
			
			// The with-toughness damages are always computed so CheckForFightWinner can decide the
			// outcome on them, whichever set the caller asked for.
			FightEventHelper defenderDamageWithToughness = new FightEventHelper();
			FightEventHelper attackerDamageWithToughness = new FightEventHelper();
			//quick
			if (aStats.actsFirstWhenAttacking == true)
			{
				defenderDamageWithToughness.quick = (defenderDamage.quick = aStats.StrikePower()) - (dStats.toughness ?? 0);
				defenderSuppliesDamage = true;
			}
			if (!attackerSuppliesDamage)
			{
				if (dStats.actsFirstWhenDefending == true)
				{
					attackerDamageWithToughness.quick = (attackerDamage.quick = dStats.StrikePower()) - (aStats.toughness ?? 0);
					attackerSuppliesDamage = true;
				}
			}
			//normal
			if (!defenderSuppliesDamage)
			{
				if (aStats.actsLastWhenAttacking == false)
				{
					defenderDamageWithToughness.normal = (defenderDamage.normal = aStats.StrikePower()) - (dStats.toughness ?? 0);
				}
			}
			if (!attackerSuppliesDamage)
			{
				if (dStats.actsLastWhenDefending == false)
				{
					attackerDamageWithToughness.normal = (attackerDamage.normal = dStats.StrikePower()) - (aStats.toughness ?? 0);
				}
			}
			//slow
			if (!defenderSuppliesDamage)
			{
				if (aStats.actsLastWhenAttacking == true)
				{
					defenderDamageWithToughness.slow = (defenderDamage.slow = aStats.StrikePower()) - (dStats.toughness ?? 0);
				}
			}
			if (!attackerSuppliesDamage)
			{
				if (dStats.actsLastWhenDefending == true)
				{
					attackerDamageWithToughness.slow = (attackerDamage.slow = dStats.StrikePower()) - (aStats.toughness ?? 0);
				}
			}

			// Clamping happens before the winner check so a strike weaker than toughness counts as
			// 0, not as negative damage.
			defenderDamage.ClampNonNegative();
			attackerDamage.ClampNonNegative();
			defenderDamageWithToughness.ClampNonNegative();
			attackerDamageWithToughness.ClampNonNegative();

			FIGHT_RESULT result;
			// Works on the with-toughness healths and zeroes later phases in all four sets by ref
			// when someone dies in an earlier phase, so the raw set is trimmed by the same
			// decision.
			result = CheckForFightWinner(aStats, dStats, ref attackerDamage, ref defenderDamage, ref attackerDamageWithToughness, ref defenderDamageWithToughness);

			// The result never depends on this flag; it only chooses which damage set is handed
			// back.
			if (accountForToughness)
			{
				attackerDamage = attackerDamageWithToughness;
				defenderDamage = defenderDamageWithToughness;
			}
			
			return result;
		}
		
		/// <summary>
		/// Starting health is strength + stamina - damageTaken, null parts counting as 0. Health
		/// falls phase by phase, and after the quick and the normal phase the result is checked: if
		/// it is not NOT_OVER, the remaining phases are zeroed so a dead creature deals no later
		/// strike. Example: attacker health 4, defender health 2, attacker quick damage 2 on the
		/// defender; the defender drops to 0, ATTACKER_WINS, and the defender's normal
		/// counterstrike is erased.
		/// </summary>
		private static FIGHT_RESULT CheckForFightWinner(CreatureStats attacker, CreatureStats defender, ref FightEventHelper attackerDamage, ref FightEventHelper defenderDamage, ref FightEventHelper attackerDamageWT, ref FightEventHelper defenderDamageWT)
		{
			FIGHT_RESULT result;
			int attackerHealth = (attacker.strength??0) + (attacker.stamina??0) - (attacker.damageTaken??0);
			int defenderHealth = (defender.strength??0) + (defender.stamina??0) - (defender.damageTaken??0);
			
			attackerHealth = attackerHealth - attackerDamageWT.quick;
			defenderHealth = defenderHealth - defenderDamageWT.quick;
			result = HealthsToFightResult(attackerHealth, defenderHealth);
			
			if (result != FIGHT_RESULT.NOT_OVER)
			{
				attackerDamageWT.normal = 0;
				defenderDamageWT.normal = 0;
				attackerDamageWT.slow = 0;
				defenderDamageWT.slow = 0;

				attackerDamage.normal = 0;
				defenderDamage.normal = 0;
				attackerDamage.slow = 0;
				defenderDamage.slow = 0;
			}
			
			// After an early result the normal and slow damages are already 0, so this second
			// check returns the same result again.
			attackerHealth = attackerHealth - attackerDamageWT.normal;
			defenderHealth = defenderHealth - defenderDamageWT.normal;
			result = HealthsToFightResult(attackerHealth, defenderHealth);
			
			if (result != FIGHT_RESULT.NOT_OVER)
			{
				attackerDamageWT.slow = 0;
				defenderDamageWT.slow = 0;

				attackerDamage.slow = 0;
				defenderDamage.slow = 0;
			}
			
			attackerHealth = attackerHealth - attackerDamageWT.slow;
			defenderHealth = defenderHealth - defenderDamageWT.slow;
			
			// alwaysDestroys is applied after all phases and overrides health; if both sides have
			// it, both healths are 0 and the fight is a TIE.
			if (attacker.alwaysDestroys == true)
			{
				defenderHealth = 0;
			}
			if (defender.alwaysDestroys == true)
			{
				attackerHealth = 0;
			}
			
			return HealthsToFightResult(attackerHealth, defenderHealth);
		}
		
		/// <summary>
		/// Health at or below 0 means dead; both dead gives TIE, neither dead gives NOT_OVER, which
		/// only CheckForFightWinner uses between phases and can also end a full fight where both
		/// survive.
		/// </summary>
		private static FIGHT_RESULT HealthsToFightResult(int attackerHealth, int defenderHealth)
		{
			FIGHT_RESULT result;
			if (attackerHealth <= 0 && defenderHealth <= 0)
			{
				result = FIGHT_RESULT.TIE;
			}
			else if (attackerHealth <= 0)
			{
				result = FIGHT_RESULT.DEFENDER_WINS;
			}
			else if (defenderHealth <= 0)
			{
				result = FIGHT_RESULT.ATTACKER_WINS;
			}
			else
			{
				result = FIGHT_RESULT.NOT_OVER;
			}
			return result;
		}
		
		/// <summary>
		/// Adds each side's Total to persistent damageTaken and marks both host nodes for update.
		/// Creatures killed by damage are not destroyed here; CheckCreatureStats compares
		/// damageTaken with strength + stamina for that. Only alwaysDestroys destroys the opponent
		/// directly, firing its AFTER_FIGHT trigger before Destroyed.
		/// </summary>
		public static void ApplyFightEffects(Creature attacker, Creature defender, FightEventHelper attackerDamage, FightEventHelper defenderDamage)
		{
			/***** NOTE: This function isn't setup to use irregular damage distribution *****/

			//deal damage
			CreatureStats defenderStats = defender.GetPersistentStats();
			CreatureStats attackerStats = attacker.GetPersistentStats();
			
			// One block is reused for both creatures; its damageTaken is overwritten before the
			// second ApplyAdditive call.
			CreatureStats dmgBlock = new CreatureStats();
			dmgBlock.damageTaken = attackerDamage.Total;
			attackerStats.ApplyAdditive(dmgBlock, false);
			
			dmgBlock.damageTaken = defenderDamage.Total;
			defenderStats.ApplyAdditive(dmgBlock, false);

			// Set before any Destroyed call below, while both creatures still have their host
			// nodes.
			attacker.HostNode.NeedsUpdate = true;
			defender.HostNode.NeedsUpdate = true;

			//apply always destroys
			if (attacker.GetActiveStats().alwaysDestroys == true)
			{
				defender.Trigger(GameConstants.Trigger.AFTER_FIGHT);
				defender.Destroyed();
			}
			if (defender.GetActiveStats().alwaysDestroys == true)
			{
				attacker.Trigger(GameConstants.Trigger.AFTER_FIGHT);
				attacker.Destroyed();
			}
		}
		
		//called once per frame
		public static void CheckPlayerStatsForVictory(Game game, Player player)
		{
			PlayerStats pStats = player.PlayerStats;
			// GameOver is called each time this runs while domination stays at or above
			// DOMINATION_POINTS_TO_WIN.
			if (pStats.domination != null && pStats.domination >= GameConstants.DOMINATION_POINTS_TO_WIN)
			{
				game.GameOver(player.PlayerID, Game.VictoryType.Domination);
			}
		}

		//to see if a creature is outside the game
		public static void CheckCreatureStats(Creature critter)
		{
			CreatureStats cs = critter.GetActiveStats();
			// The arithmetic is on nullable stats: if strength or stamina is null the sum is null
			// and the comparison is false, so nothing is destroyed. Example: strength 2, stamina
			// 1, damageTaken 3 destroys the creature.
			if (cs != null && cs.damageTaken >= (cs.strength + cs.stamina))
			{
				critter.Destroyed();
			}
		}

		public static bool IsNodeInGame(Node node)
		{
			NodeStats nodeStats = node.GetActiveStats();
			// A null outOfGame counts as in the game; only an explicit true removes the node.
			return (nodeStats.outOfGame != true);
		}

		public static bool IsPermanentDeploymentLocation(Node node)
		{
			// Reads persistent stats, so a deployment point granted only by a temporary
			// active-stat effect does not count as permanent.
			NodeStats nodeStats = node.GetPersistentStats();
			return (nodeStats.deployableForOwner == true);
		}

		/// <summary>
		/// Stops at the first legal node. It checks placement only; cost is not considered because
		/// noteCost is left false.
		/// </summary>
		public static bool CanDeployToAnyNode(Game game, Player.PLAYER_ID player, Creature critter)
		{
			List<Node> nodes = game.Grid.GetAllNodes();
			foreach (Node node in nodes)
			{
				if (CanDeployToNode(player, critter, node))
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// With noteCost, a legal placement must also be affordable: the reason found here is
		/// passed to PlayerDeploysCreature as a dry run (onlyCheckIfCanDeploy true), so a node that
		/// is free for DEPLOYMENT_EFFECT can pass where a paid deployment would not.
		/// </summary>
		public static bool CanDeployToNode(Player.PLAYER_ID player, Creature critter, Node toNode, bool noteCost = false)
		{
			DEPLOYABLE_REASON reason;
			if (noteCost)
			{
				bool result = CanDeployToNode(player, critter, toNode, out reason);
				if (result)
				{
					result = PlayerDeploysCreature(critter.Game, player, critter, toNode, true, reason);
				}
				return result;
			}
			else
			{
				return CanDeployToNode(player, critter, toNode, out reason);
			}
		}
		
		/// <summary>
		/// Bit flags, so several reasons can be OR-ed into one value, for example 5 for
		/// DEPLOYMENT_POINT and DEPLOYMENT_EFFECT together.
		/// </summary>
		[Flags]
		public enum DEPLOYABLE_REASON { NONE = 0, DEPLOYMENT_POINT = 1, DEPLOYMENT_STYLE = 2, DEPLOYMENT_EFFECT = 4, DEPLOYMENT_MODE = 8 };
		/// <summary>
		/// Rules run in a fixed order and later ones overwrite goodDistrict: placement grants
		/// (player flags, owner points, style and friendly adjacency), then device and stronghold
		/// limits, then the occupancy check, then nonOptionalDeployment, which decides afresh, and
		/// last the BLAZING_DRAGON rule. Reordering changes outcomes. reason collects flags as
		/// grants are found and is cleared only by the friendly-adjacency stronghold rule, so it
		/// can hold flags even when false is returned.
		/// </summary>
		public static bool CanDeployToNode(Player.PLAYER_ID player, Creature critter, Node toNode, out DEPLOYABLE_REASON reason)
		{
			bool goodDistrict = false;
			reason = DEPLOYABLE_REASON.NONE;

			// Strongholds not controlled by this player are rejected outright, except for
			// BLAZING_DRAGON creatures, which still meet their own rule at the end.
			if (toNode == null || ((toNode as Stronghold != null) && NodeOwner(toNode) != (Node.NodeOwner)player && critter.deployment != Creature.DEPLOYMENT_STYLE.BLAZING_DRAGON))
				return false;

			NodeStats nodeStats = toNode.GetActiveStats();
			if ((player == Player.PLAYER_ID.P1) && (nodeStats.deployableForP1 == true))
			{
				//if it is either for P1 *or* P2, then ok
				goodDistrict = true;
				reason |= DEPLOYABLE_REASON.DEPLOYMENT_EFFECT;
			}
			if ((player == Player.PLAYER_ID.P2) && (nodeStats.deployableForP2 == true))
			{
				goodDistrict = true;
				reason |= DEPLOYABLE_REASON.DEPLOYMENT_EFFECT;
			}
			
			// The exhausting variant is tested first, so a node with both owner flags reports
			// DEPLOYMENT_EFFECT rather than DEPLOYMENT_POINT.
			if ((nodeStats.deployableForOwnerButExhausts == true) && ((Node.NodeOwner)player == Customization.NodeOwner(toNode)))
			{
				goodDistrict = true;
				reason |= DEPLOYABLE_REASON.DEPLOYMENT_EFFECT;
			}
			else if ((nodeStats.deployableForOwner == true) && ((Node.NodeOwner)player == Customization.NodeOwner(toNode)))
			{
				goodDistrict = true;
				reason |= DEPLOYABLE_REASON.DEPLOYMENT_POINT;
			}
			
			// This style may also deploy onto any node next to one of the player's own deployment
			// points; the node itself need not be one.
			if (critter.deployment == Creature.DEPLOYMENT_STYLE.ADJACENT_TO_DEPLOYMENT)
			{
				List<Node> adjacentNodes = toNode.Grid.AdjacentNodesTo(toNode);
				foreach (Node node in adjacentNodes)
				{
					NodeStats adjacentStats = node.GetActiveStats();
					if ((adjacentStats.deployableForOwner == true) && ((Node.NodeOwner)player == Customization.NodeOwner(node)))
					{
						goodDistrict = true;
						reason |= DEPLOYABLE_REASON.DEPLOYMENT_STYLE;
					}
				}
			}
			
			if (critter.deployment == Creature.DEPLOYMENT_STYLE.OWNED_TILE &&
				toNode.Card == null && (Node.NodeOwner)player == Customization.NodeOwner(toNode) && Customization.NodeOwner(toNode) != Node.NodeOwner.NEUTRAL)
			{
				//we own this, and it's free of creatures. deployment legal
				goodDistrict = true;
				reason |= DEPLOYABLE_REASON.DEPLOYMENT_EFFECT;
			}

			// Devices may not go onto strongholds even if an earlier rule allowed it. Otherwise an
			// empty, player-owned, non-neutral node is legal, or, when the player has the
			// contractor allowance, any node carrying a buildingContractor effect whose source
			// belongs to the player.
			if (critter.deployment == Creature.DEPLOYMENT_STYLE.DEVICE)
			{
				if (toNode as Stronghold != null) 
				{
					goodDistrict = false;
				}
				else if (toNode.Card == null && (Node.NodeOwner)player == Customization.NodeOwner(toNode) && Customization.NodeOwner(toNode) != Node.NodeOwner.NEUTRAL)
				{
					//we own this, and it's free of creatures. deployment legal
					goodDistrict = true;
					reason |= DEPLOYABLE_REASON.DEPLOYMENT_EFFECT;
				}
				else if (Customization.CanDeployDeviceNextToBuildingContractor(critter.Game, critter.Owner))
				{
					//if there's a building contractor, we can build next to it if it's ours
					foreach (NodeEffect ne in toNode.DynNodeEffects)
					{
						if (ne.nodeEffectID == NodeEffect.buildingContractor && ne.EffectParent.Owner == player)
						{
							goodDistrict = true;
							reason |= DEPLOYABLE_REASON.DEPLOYMENT_EFFECT;
						}
					}
				}
			}

			// While the adjacency allowance is active, a stronghold is refused and reason is reset
			// to NONE; any other node is legal when one of its neighbours holds a creature of this
			// creature's owner.
			if (CanDeployNextToFriendlies(critter.Game, player))
			{
				if (toNode as Stronghold != null)
				{
					goodDistrict = false;
					reason = DEPLOYABLE_REASON.NONE;
				}
				else
				{
					List<Node> adjacentNodes = toNode.Grid.AdjacentNodesTo(toNode);
					foreach (Node node in adjacentNodes)
					{
						if (node.Card != null && node.Card.Owner == critter.Owner)
						{
							goodDistrict = true;
							reason |= DEPLOYABLE_REASON.DEPLOYMENT_MODE;
						}
					}
				}
			}

			//make sure nothing is in the square
			if (toNode.Card != null)
				goodDistrict = false;
			
			PlayerStats pStats = critter.Game.PlayerWithID(player).PlayerStats;

			//is there a good value for this stat?
			if (pStats.nonOptionalDeployment != null && 
				pStats.nonOptionalDeployment > 0)
			{
				if (nodeStats.deployableForOwnerButExhausts != true ||
					(Node.NodeOwner)player != Customization.NodeOwner(toNode))
				{
					if ((nodeStats.deployableForP1 != true || player != Player.PLAYER_ID.P1) &&
					    (nodeStats.deployableForP2 != true || player != Player.PLAYER_ID.P2))
					{
						goodDistrict = false;
					}
					else if (toNode.Card != null || toNode as Stronghold != null)
					{
						goodDistrict = false;
					}
					else
					{
						goodDistrict = true;
					}
				}
				else
				{
					goodDistrict = true;
				}
			}
			
			// Final override: this style is legal only on a node already holding a creature owned
			// by the same player, the one case where an occupied node is accepted.
			if (critter.deployment == Creature.DEPLOYMENT_STYLE.BLAZING_DRAGON)
			{
				//must deploy on top of another creature, that we own
				if (toNode.Card != null && toNode.Card.Owner == player)
				{
					goodDistrict = true;
				}
				else
				{
					goodDistrict = false;
				}
			}

			return goodDistrict;
		}
		
		//use this instead of my node.Owner, since mandrake spores can hack that
		public static Node.NodeOwner NodeOwner(Node node)
		{
			NodeStats nodeStats = node.GetActiveStats();
			return nodeStats.controlledBy ?? Node.NodeOwner.NEUTRAL;
		}
		
		/// <summary>
		/// Same fallback as NodeOwner but from persistent stats, ignoring temporary control
		/// effects.
		/// </summary>
		public static Node.NodeOwner NodePersistentOwner(Node node)
		{
			NodeStats nodeStats = node.GetPersistentStats();
			return nodeStats.controlledBy ?? Node.NodeOwner.NEUTRAL;
		}

		public static bool IsNodePassableForPlayer(Node n, Player.PLAYER_ID? playerID)
		{
			NodeStats nodeStats = n.GetActiveStats();
			// True only when the node is controlled and the controller equals playerID; a null
			// playerID can never pass because controlledBy must then be both null and non-null.
			return ((nodeStats.controlledBy == (Node.NodeOwner?)playerID) && (nodeStats.controlledBy != null));
		}

		/// <summary>
		/// Checks run cheapest-first and any failure returns false: the node is active, at least
		/// one movement point is left (points 2 and used 2 leaves 0 and fails), the creature is not
		/// exhausted, damage is allowed, the node holds no friendly card, the creature is on the
		/// grid, it may attack if the node is occupied, the node is exactly one step away, an
		/// inertia well on the node being left needs 2 resources, and a forced attacker is not
		/// ignoring an adjacent enemy.
		/// </summary>
		public static bool CanEnterNode(Creature critter, Node node)
		{
			if (critter == null)
				return false;
			CreatureStats critStats = critter.GetActiveStats();
			int dist;

			if (node.GetActiveStats().inactive == true)
				return false;
			if ((critStats.movementPoints - critStats.movementPointsUsed) < 1)
				return false;
			if (critStats.exhausted == true)
			{
				return false;
			}
			// Any damageTaken above 0 blocks movement when canMoveWhileDamaged is false; null
			// damage counts as 0.
			if ((critStats.canMoveWhileDamaged == false) && ((critStats.damageTaken ?? 0) > 0))
			{
				return false;
			}
			if (node.Card != null && node.Card.Owner == critter.Owner)
			{
				return false; //can't overlap yourself
			}
			// Checked before the distance step below, which needs the host node and its grid.
			if (critter.HostNode == null)
			{
				return false;
			}
			if (critStats.canAttack == false && node.Card != null)
			{
				//stop. can't attack, but there's someone in the way
				return false;
			}

			dist = critter.HostNode.Grid.GetDistanceBetweenNodes(critter.HostNode, node);
			if (dist != 1)
				return false;

			//are we going through an inertia well? if so and we have less than 2 resources, then we can't pass it
			List<NodeEffect> nodeEffects = critter.HostNode.DynNodeEffects;
			if (nodeEffects.Find(x => x.nodeEffectID == NodeEffect.inertiaWellEffect) != null)
			{
				if (critter.Game.PlayerWithID(critter.Owner).PlayerStats.resources < 2)
					return false;//oops. stop
			}

			if ((critStats.mustAttackAdjacentEnemy == true) && (!HasNoAdjacentEnemy(critter, node)))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true when moving to node is acceptable for a creature that must attack: node
		/// itself holds an enemy, or no other node next to the creature's current position does.
		/// Example: an enemy beside the creature and an empty destination gives false, so the move
		/// is refused.
		/// </summary>
		private static bool HasNoAdjacentEnemy(Creature critter, Node node)
		{
			//current square is fine
			if (node.Card != null && node.Card.Owner != critter.Owner)
			{
				return true;
			}

			List<Node> adjacentNodes = critter.Game.Grid.AdjacentNodesTo(critter.HostNode);
			for(int i=0; i<adjacentNodes.Count; i++)
			{
				Node n = adjacentNodes[i];
				if (n.Card != null && n.Card.Owner != critter.Owner && n != node)
				{
					//stop. one of your adjacent nodes has something on it that you can attack
					return false;
				}
			}
			return true;
		}
		
		//call this when oyu deploy a creature (to handle 'conquer' and stuff)
		public static void CreatureDeployedToNode(Creature critter, Node node)
		{
			if (critter.GetActiveStats().canConquer == true)
			{
				if ((node as Stronghold != null) && node.GetPersistentStats ().controlledBy == (Node.NodeOwner) Game.OpponentOfPlayerID(critter.Owner))
				{
					node.GetPersistentStats().controlledBy = (Node.NodeOwner) critter.Owner;
					node.NotifyOwnerChanged ();
					critter.Game.GameOver(critter.Owner, Game.VictoryType.Conquer);
				}
				else if (node.GetPersistentStats ().controlledBy != (Node.NodeOwner) critter.Owner || node.GetPersistentStats ().controlledBy == null)
				{
					node.GetPersistentStats().controlledBy = (Node.NodeOwner) critter.Owner;
					critter.Trigger(GameConstants.Trigger.CONQUERED);
                    node.NotifyOwnerChanged();
				}
			}
			node.NeedsUpdate = true;
		}
		
		//when a creature is moved
		public static void CreatureMovedToNode(Game game, Creature critter, Node node)
		{
			if (critter.IsDestroyed)
				return;
			
			Node.NodeOwner oldOwner = NodeOwner(node);

			ConquerNode(node, critter);
			CreatureMovedToNodeEffect(critter, node);
		}
			
		/// <summary>
		/// Movement is counted on persistent stats, then active stats are refreshed so the
		/// exhaustion check sees the modified movement allowance: with 2 points, the first move
		/// leaves used 1 and the second reaches 2 and exhausts. For creatures that are not AI
		/// copies, chains are updated and the persistent effect taken from card 4 is added when a
		/// non-device with 0 movement stands on a node with effect ID 1, and removed otherwise.
		/// </summary>
		public static void CreatureMovedToNodeEffect(Creature critter, Node node)
		{
			CreatureStats critStats = critter.GetPersistentStats();

			//is movement used >= movementAllowed?
			critStats.movementPointsUsed = critStats.movementPointsUsed + 1;
			critter.RefreshActiveStats();
			CreatureStats critStatsActive = critter.GetActiveStats();
			if (critStatsActive.movementPointsUsed >= critStatsActive.movementPoints)
			{
				critStats.exhausted = true;
			}
			critter.HostNode.NeedsUpdate = true;
			node.NeedsUpdate = true;

			critter.GetActiveStats();
			//add the last card effect for moved to DEployment
			if (critter != null && critter.AI_COPY == false)
			{
				critter.UpdateChains();
				if (critter.GetActiveStats().movementPoints == 0 && !critter.IsDevice)
				{
					List<NodeEffect> effs = node.DynNodeEffects;
					if (effs.Exists(x => x.nodeEffectID == 1))
					{
						critter.persistentEffectList.Add(CardManager.GetCopyOfCard(4).GetCardText());
					}
				}
				else
				{
					critter.FindAndRemovePersistentEffect(4);
				}
				critter.FireUpdateBuffStatus();
			}
		}
		
		/// <summary>
		/// Ability-driven moves only conquer; unlike CreatureMovedToNode they spend no movement
		/// points and never exhaust the creature.
		/// </summary>
		public static void CreatureMovedWithAbilityToNode(Game game, Creature critter, Node node)
		{
			if (critter.IsDestroyed)
				return;
			
			// ConquerNode raises UnitMovedToNode, once for the move.
			ConquerNode(node, critter);
			node.NeedsUpdate = true;
		}

		//checks/resolves 'canConquer'
		public static void ConquerNode(Node node, Creature critter)
		{
			CreatureStats critStats = critter.GetActiveStats();
			Node.NodeOwner oldOwner = NodeOwner(node);
			
			//events
			if (AIExtensions.OkToFireEvents())
				UnitMovedToNode(critter, node, oldOwner);

			if (node as Stronghold != null && node.GetPersistentStats ().controlledBy != (Node.NodeOwner) critter.Owner && (critStats.canConquer == true))
			{
				//special rule for conquering strongholds
				node.GetPersistentStats().controlledBy = (Node.NodeOwner) critter.Owner;
				node.NotifyOwnerChanged ();
				if (AIExtensions.OkToFireEvents())
					CreatureConqueredStronghold(critter);
				critter.Game.GameOver(critter.Owner, Game.VictoryType.Conquer);
				return;
			}

			if (critter.Owner != (Player.PLAYER_ID) oldOwner && (critStats.canConquer == true))
			{
				//this controls some behavior...
				critter.Trigger(GameConstants.Trigger.CONQUERED);
			}

			//do regular processing
			if (critStats.canConquer == true)
			{
				node.GetPersistentStats().controlledBy = (Node.NodeOwner) critter.Owner;
                node.NotifyOwnerChanged ();
			}

			node.NeedsUpdate = true;
			if (node.AI_COPY == false)
			{
				QuestManager.Instance.Trigger(QuestManager.Triggers.CONQUER_NODE, new object[]{node});
			}
		}
		
		//when a creature finished attacking and can no longer move
		public static void CreatureFinishedAttack(Creature critter)
		{
			// ExhaustCreature already marks the host node, so the second NeedsUpdate has no
			// further effect.
			ExhaustCreature(critter);
			critter.HostNode.NeedsUpdate = true;
		}

		//exhaust a creature
		public static void ExhaustCreature(Creature critter)
		{
			// Written to persistent stats so the exhaustion lasts until NewTurn clears it.
			CreatureStats critStats = critter.GetPersistentStats();
			critStats.exhausted = true;
			critter.HostNode.NeedsUpdate = true;
		}

		//new turn
		public static void NewTurn(Game game, int turnNumber)
		{
			Player player = game.PlayerWithTurn();
			
			Node node;
			Node[,] grid = game.Grid.Nodes;
			int i, w = grid.GetLength(0),
			j, h = grid.GetLength(1);
			
			//un-exhaust all creatures
			for (i = 0; i < w; i++) for (j = 0; j < h; j++)
			{
				node = grid[i,j];
				if (node.Card != null && node.Card.Owner == player.PlayerID)
				{
					CreatureStats creatureStats = node.Card.GetPersistentStats();
					bool okToUnexhaust = true;
					// An exhausted creature with Power 4 or more that can receive effects stays
					// exhausted while its node carries the Effigy of Morena effect; its movement
					// and ability use are still reset.
					if (creatureStats.exhausted == true)
					{
						if (creatureStats.Power != null && creatureStats.Power >= 4)
						{
							if (creatureStats.canReceiveEffects == true)
							{
								foreach (var effect in node.DynNodeEffects)
								{
									if (effect.nodeEffectID == NodeEffect.effigyOfMorenaEffect)
									{
										okToUnexhaust = false;
										break;
									}
								}
							}
						}
					}

					if (okToUnexhaust)
					{
						creatureStats.exhausted = false;
					}
					creatureStats.movementPointsUsed = 0;

					if (node.Card.Ability != null)
					{
						node.Card.Ability.usedThisTurn = false;
					}

					// Only cards of class 128 get their triggered ability reset here.
					if (Card.AreSameClass(node.Card.CardClass, 128) && node.Card.TriggeredAbility != null)
					{
						node.Card.TriggeredAbility.usedThisTurn = false;
					}

					node.NeedsUpdate = true;
				}
				// Runs for every node, not just the player's creatures, so node-based player
				// effects apply whether or not the node is occupied.
				node.ApplyPlayerEffectsForPlayer(game, player);
				node.NeedsUpdate = true;
			}
			
			//rule: draw a card at the start of your turn
			int cardsToDrawOnOpeningTurn = 7;
			// Tutorial rules apply only when tutorialGameStarted is set together with at least one
			// specific tutorial flag.
			if (!tutorialGameStarted || (!tutorialOne && !tutorialTwo && !tutorialThree))
			{
				//normal game: you don't draw with your first turn, you just get your starting hand
				if (turnNumber != 1)
				{
					game.PlayController.DrawCards(player.PlayerID, 1, false, true);
				}
				if (turnNumber == 1)
				{
					game.PlayController.DrawCards(game.PlayerIDWithTurn, cardsToDrawOnOpeningTurn, false, true);
					game.PlayController.DrawCards(game.PlayerIDNotWithTurn, cardsToDrawOnOpeningTurn, false, true);
					
				}
				//normal game: You get a carry over resource
				if (turnNumber == 2)
				{
					player.ApplyPlayerEffect(CreateResourceChange(1,0), player);
				}
			}
			else //Tutorial game: P1 draws cards at the ***START*** of their turns
			{
				// In tutorial three, turn 1 grants a resource instead of a draw.
				if (tutorialThree && turnNumber == 1)
				{
					player.ApplyPlayerEffect(CreateResourceChange(1,0), player);
				}
				else
				{
					// These turns return without drawing. None of them is turn 2, so the early
					// return never skips the P2 resource bonus below.
					if ((tutorialOne && turnNumber == 1) || (tutorialOne && turnNumber == 3) || (tutorialTwo && turnNumber == 1) || (tutorialTwo && turnNumber == 3) || (tutorialTwo && turnNumber == 7) || (tutorialTwo && turnNumber == 9))
						return;
					else
					game.PlayController.DrawCards(player.PlayerID, 1, false, true);
				}
				//P2 gets a carry over resource
				if (turnNumber == 2 && player.PlayerID == Player.PLAYER_ID.P2)
				{
					player.ApplyPlayerEffect(CreateResourceChange(1,0), player);
				}
			}
		}
		
		//for counting resource/domination points, etc
		public static void PlayerEffectApplied(Game game, Player.PLAYER_ID playerID, PlayerEffect pe, object causedBy)
		{
			if (!AIExtensions.OkToFireEvents() || game.AI_COPY == true)
				return;

			Player player = game.PlayerWithID(playerID);
			if (causedBy is Node)
			{
				PlayerReceivedEffectFromNodeEvent(player, pe, causedBy as Node);
			}
			else if (causedBy is Creature)
			{
				PlayerReceivedEffectFromCreatureEvent(player, pe, causedBy as Creature);
			}
			else if (causedBy is Spell)
			{
				PlayerReceivedEffectFromSpellEvent(player, pe, causedBy as Spell);
			}
			else if (causedBy is Player || causedBy is Hero)
			{
				PlayerReceivedEffectEvent(player, pe);
			}
		}

		///////////////////////////////////////////////////////
		/// PLAYER RESOURCES																///
		///////////////////////////////////////////////////////
		public static bool CanHandCardBePlayed(Game game, Card card, Player.PLAYER_ID player)
		{
			bool result = false;

			if (card as Creature != null)
			{
				result = PlayerDeploysCreature(game, card.Owner, card as Creature, true);
				result = result && CanDeployToAnyNode(game, player, card as Creature);
			}
			else if (card as Spell != null)
			{
				result = CanActivateSpell(game, card.Owner, card as Spell);
			}
			return result;
		}

		public static int CardTotalResourceCost(Game game, Card card, Player.PLAYER_ID player)
		{
			return card.ResourceCost + CalculateLoyaltyCost(game, card, player);
		}

		/// <summary>
		/// Any creature of the player standing on a node with the diplomat effect makes loyalty
		/// free. Otherwise the cost drops by one for each card of the same faction the player has
		/// on the grid, and by one more when the hero shares that faction or belongs to PRIMAL,
		/// DOMINION or NETHER, never going below 0. Example: LoyaltyCost 3, one matching card on
		/// the grid and a non-matching hero outside those three factions gives 2. With no game, the
		/// raw LoyaltyCost is returned.
		/// </summary>
		public static int CalculateLoyaltyCost(Game game, Card card, Player.PLAYER_ID player)
		{
			if (game == null)
				return card.LoyaltyCost;
			
			Node node;
			Node[,] grid = game.Grid.Nodes;
			int i, w = grid.GetLength(0),
			j, h = grid.GetLength(1);
			//Diplomat Effect
			for (i = 0; i < w; i++) for (j = 0; j < h; j++)
			{
				node = grid[i,j];
				if (node.Card != null && node.Card.Owner == player)
				{
					foreach (var effect in node.DynNodeEffects)
					{
						if (effect.nodeEffectID == NodeEffect.diplomatEffect)
						{
							return 0;
						}
					}
				}
			}

			int factionComparisonCard = game.Grid.NumberOfCardsOfFaction(card.Faction, player);

			if (game.PlayerWithID(player).HeroCard.Faction == card.Faction || 
			    game.PlayerWithID(player).HeroCard.Faction == GameConstants.Faction.PRIMAL ||
			    game.PlayerWithID(player).HeroCard.Faction == GameConstants.Faction.DOMINION ||
			    game.PlayerWithID(player).HeroCard.Faction == GameConstants.Faction.NETHER)
				factionComparisonCard++;

			int loyaltyCost = card.LoyaltyCost;
			loyaltyCost -= factionComparisonCard;
			if (loyaltyCost < 0)
				loyaltyCost = 0;

			return loyaltyCost;
		}

		/// <summary>
		/// Prices the creature as a DEPLOYMENT_POINT deployment with no node, so no node-based
		/// discount applies; with onlyCheckIfCanDeploy true the payment is only tested, otherwise
		/// it is charged.
		/// </summary>
		public static bool PlayerDeploysCreature(Game game, Player.PLAYER_ID player, Creature critter, bool onlyCheckIfCanDeploy)
		{
			if (critter == null)
				throw new Exception("Critter is null");
			if (game == null)
				throw new Exception("Game is null");

			int cost = CalculateCost(critter, game, player, null, DEPLOYABLE_REASON.DEPLOYMENT_POINT);
			
			return ApplyPlayerEffect(cost, game, player, critter, onlyCheckIfCanDeploy);
		}

		/// <summary>
		/// Cost is computed before the adjacency allowance is spent, so the deployment that uses
		/// the allowance is still priced as free. reason is compared by equality, so a combined
		/// value such as 5 (POINT and EFFECT) counts as "not POINT" for the allowance and does not
		/// get the free-node discount. node must not be null, since its stats are read
		/// unconditionally.
		/// </summary>
		public static bool PlayerDeploysCreature(Game game, Player.PLAYER_ID player, Creature critter, Node node, bool onlyCheckIfCanDeploy, DEPLOYABLE_REASON reason)
		{
			if (critter == null)
				throw new Exception("Critter is null");
			if (game == null)
				throw new Exception("Game is null");

			int cost = CalculateCost(critter, game, player, node, reason);

			//account for deployment directly near stuff
			if (!onlyCheckIfCanDeploy && reason != DEPLOYABLE_REASON.DEPLOYMENT_POINT && game.PlayerWithID(player).PlayerStats.deployAdjacentFriendlies >= -1)
			{
				DeployNextToFriendliesUsed(game, player);
			}

			//account for deployment freeness
			NodeStats nodeStats = node.GetActiveStats();
			// The free flag is cleared on a real deployment so it covers only one creature; a dry
			// run leaves it set.
			if ((nodeStats.deployableForFree == true) && (reason == DEPLOYABLE_REASON.DEPLOYMENT_EFFECT))
			{
				cost = 0;
				if (!onlyCheckIfCanDeploy)
				{
					node.GetActiveStats().deployableForFree = null;
				}
			}
			
			return ApplyPlayerEffect(cost, game, player, critter, onlyCheckIfCanDeploy);
		}
		
		/// <summary>
		/// Starts from resource cost plus loyalty cost, then applies three waivers in turn, any of
		/// which sets the cost to 0: the free-unit allowance (not for cards of class 181, not on a
		/// stronghold, not for a DEPLOYMENT_POINT deployment onto a node), the next-to-friendlies
		/// allowance (not on a stronghold), and the next-card-free allowance. A null node counts as
		/// not a stronghold.
		/// </summary>
		private static int CalculateCost(Creature critter, Game game, Player.PLAYER_ID player, Node node, DEPLOYABLE_REASON reason)
		{
			int cost = critter.ResourceCost;

			int loyaltyCost = CalculateLoyaltyCost(game, critter, player);
			cost += loyaltyCost;

			//account for various free deployments
			if ((CanDeployUnitForFree(game, player) && !(node as Stronghold != null)) && (node == null || (node != null && reason != DEPLOYABLE_REASON.DEPLOYMENT_POINT)))
			{
				if (!Card.AreSameClass(critter.CardClass, 181))
					cost = 0;
			}
			
			if (CanDeployNextToFriendlies(game, player) && (node == null || !(node as Stronghold != null)))
			{
				//free from deploying next to friendlies
				cost = 0;
			}
			
			if (CanPlayCardForFree(game, player))
			{
				//free from next card
				cost = 0;
			}
			return cost;
		}
		
		/// <summary>
		/// Builds the same additive change as CreateResourceChange(-cost), with domination
		/// unchanged, and either tests or applies it on the player depending on
		/// onlyCheckIfCanDeploy.
		/// </summary>
		private static bool ApplyPlayerEffect(int cost, Game game, Player.PLAYER_ID player, Creature critter, bool onlyCheckIfCanDeploy)
		{
			//note that this will just ignore manual effects, since critter doesn't have those stat lists
			PlayerEffect pEffect = new PlayerEffect();
			pEffect.type = PlayerEffect.TYPE.ADDITIVE;
			pEffect.pEffect = new PlayerStats(-cost, 0);
			
			return game.PlayerWithID(player).ApplyPlayerEffect(pEffect, critter, onlyCheckIfCanDeploy);
		}
		
		//identify if player can play a creature adjacent to any friendly, not just districts
		public static bool CanDeployNextToFriendlies(Game game, Player.PLAYER_ID player)
		{
			PlayerStats pStats = game.PlayerWithID(player).PlayerStats;
			return (pStats.deployAdjacentFriendlies != null && pStats.deployAdjacentFriendlies >= 0);
		}

		//a check used to disable the adjacency allowance after a single deploy
		public static void DeployNextToFriendliesUsed(Game game, Player.PLAYER_ID player)
		{
			PlayerStats pStats = game.PlayerWithID(player).PlayerStats;
			pStats.deployAdjacentFriendlies = -1;
		}

        

		//identify if player has the ability to deploy a device next to building contractor
		public static bool CanDeployDeviceNextToBuildingContractor(Game game, Player.PLAYER_ID player)
		{
			PlayerStats pStats = game.PlayerWithID(player).PlayerStats;
			return (pStats.deployDeviceAdjacentBuildingContractor != null && pStats.deployDeviceAdjacentBuildingContractor >= 0);
		}

		//identify if there are any free card deploys to deploy next card for free
		public static bool CanPlayCardForFree(Game game, Player.PLAYER_ID player)
		{
			PlayerStats pStats = game.PlayerWithID(player).PlayerStats;
			return (pStats.nextCardFree != null && pStats.nextCardFree >= 0);
		}

		//identify if there are any free deploys to deploy next unit for free
		public static bool CanDeployUnitForFree(Game game, Player.PLAYER_ID player)
		{
			PlayerStats pStats = game.PlayerWithID(player).PlayerStats;
			return (pStats.deployUnitsForFree != null && pStats.deployUnitsForFree >= 0);
		}

		//called at the end of each player move to clear things and such...
		public static void PlayerMadeMove(Game game)
		{
			PlayerStats p1Stats = game.PlayerWithID(Player.PLAYER_ID.P1).PlayerStats;
			PlayerStats p2Stats = game.PlayerWithID(Player.PLAYER_ID.P2).PlayerStats;
		}

		/// /// /// /// /// /// /// /// /// ///
		///	 Can a creature be targeted     ///
		/// /// /// /// /// /// /// /// /// ///

		//used to check if critter can be directly targeted for something
		public static bool CanCreatureBeTargeted(CreatureStats critterVars)
		{
			// Only an explicit true allows targeting; null counts as not targetable.
			// CanCreatureReceiveEffect below works the same way.
			return (critterVars.canBeTargeted == true);
		}

		//used to check if critter can receive side effects (ex, from kickback)
		public static bool CanCreatureReceiveEffect(CreatureStats critterVars)
		{
			return (critterVars.canReceiveEffects == true);
		}

		public static bool CanCreatureBeTargetedBySpells(Creature target, Card card)
		{
			// Only spells are restricted by this stat; abilities from other card types always
			// pass.
			if (card is Spell)
			{
				return (target.GetActiveStats().canBeTargetedBySpells == true);
			}
			return true;
		}

		/// /// /// /// /// /// /// /// ///
		///		Card Ability Functions    ///
		/// /// /// /// /// /// /// /// ///

		//called each time ability is activated
		public static void PlayerUsesCardAbility(Card card)
		{
			// Only a creature still on the grid is exhausted, and only when its ability exhausts;
			// the card must have an Ability, since it is read first.
			if (card.Ability.exhausts && card is Creature && !card.IsDestroyed && (card as Creature).HostNode != null)
			{
				CreatureStats creatureStats = (card as Creature).GetPersistentStats();
				creatureStats.exhausted = true;
				(card as Creature).HostNode.NeedsUpdate = true;
			}
		}

		public static bool CanPlayerPay(Game game, Player.PLAYER_ID playerID, int resources, int domination)
		{
			// A dry run: the negated costs are tested against the player's stats without being
			// applied, with no source card.
			PlayerEffect pEffect = CreateResourceChange(-resources, -domination);

			return game.PlayerWithID(playerID).ApplyPlayerEffect(pEffect, null, true);
		}

		/// <summary>
		/// The ability's target must be PLAYER or OPPONENT, because only those set target before
		/// its graveyard is read. Example: removing 3 cards from a graveyard of 2 fails, and
		/// exactly 2 passes. The two methods below use the same pattern.
		/// </summary>
		public static bool CanRemoveCardsFromDiscard(Card card)
		{
			Player target = null;
			if (card.Ability.targetType == Ability.TARGET.PLAYER)
			{
				target = card.Game.PlayerWithID(card.Owner);
			}
			else if (card.Ability.targetType == Ability.TARGET.OPPONENT)
			{
				target = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));
			}
			
			if (card.Ability.pEffect.removeDiscardedCards > target.GraveyardSize)
			{
				return false;
			}
			return true;
		}

		public static bool CanRemoveCardsFromDiscardWithShuffle(Card card)
		{
			Player target = null;
			if (card.Ability.targetType == Ability.TARGET.PLAYER)
			{
				target = card.Game.PlayerWithID(card.Owner);
			}
			else if (card.Ability.targetType == Ability.TARGET.OPPONENT)
			{
				target = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));
			}
			
			if (card.Ability.pEffect.shuffleDiscardedCardsToDeck > target.GraveyardSize)
			{
				return false;
			}
			return true;
		}

		public static bool CanDrawDiscardedCards(Card card)
		{
			Player target = null;
			if (card.Ability.targetType == Ability.TARGET.PLAYER)
			{
				target = card.Game.PlayerWithID(card.Owner);
			}
			else if (card.Ability.targetType == Ability.TARGET.OPPONENT)
			{
				target = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));
			}
			
			if (card.Ability.pEffect.drawDiscardedCards > target.GraveyardSize)
			{
				return false;
			}
			// Drawing from the discard also requires room in hand: a hand already at MAX_HAND_SIZE
			// fails.
			if (target.HandSize >= GameConstants.MAX_HAND_SIZE)
			{
				return false;
			}
			return true;
		}

		public static bool CanGetTopCreatureOfGraveyard(Card card, bool selectPlayer)
		{
			Player target = null;
			// With selectPlayer false the card owner's own discard is checked, whatever the target
			// type.
			if (card.Ability.targetType == Ability.TARGET.TOP_CREATURE_IN_PLAYERS_DISCARD || selectPlayer == false)
			{
				target = card.Game.PlayerWithID(card.Owner);
			}
			else if (card.Ability.targetType == Ability.TARGET.TOP_CREATURE_IN_OPPONENTS_DISCARD)
			{
				target = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));
			}

			//get top creature of discard 
			Creature c = target.GetTopCreatureFromGraveyard();
			if (c == null)
			{
				return false;
			}

			return true;
		}
		
		/// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// ///
		//Creatures																																																																									///
		/// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// ///
		//used to see if player can activate the ability, constraints which remain true for the duration of the game
		public static bool CreatureCanActivateAbility(Creature critter)
		{
			Ability ability = critter.Ability;
			
			//is this activatable via stats?
			if (critter.GetActiveStats().canUseAbility == false)
			{
				return false;
			}
			//not exhausted?
			if (ability.exhausts == true)
			{
				if (critter.GetActiveStats().exhausted == true)
				{
					return false;
				}
			}
			//not oncePerGame?
			if (ability.oncePerGame == true && ability.usedThisGame == true)
			{
				return false;
			}
			//not oncePerTurn?
			if (ability.oncePerTurn == true && ability.usedThisTurn == true)
			{
				return false;
			}
			//for removed discarded cards, do they exist? if not, it cannot happen
			if (ability.pEffect != null)
			{
				PlayerEffect pe = ability.pEffect;
				if (pe.removeDiscardedCards > 0)
				{
					return CanRemoveCardsFromDiscard(critter);
				}
				else if (pe.shuffleDiscardedCardsToDeck > 0)
				{
					return CanRemoveCardsFromDiscardWithShuffle(critter);
				}
				else if (pe.drawDiscardedCards > 0)
				{
					return CanDrawDiscardedCards(critter);
				}
			}
			//if it's a deploy to conquered node ability, must have at least one creature in graveyard to activate
			if (ability is Ability_DeployToConqueredNode)
			{
				return CanGetTopCreatureOfGraveyard(critter, false);
			}
			//if it's an animated portal, must have at least one creature in graveyard to activate
			if (ability is Ability_AnimatedPortal)
			{
				return CanGetTopCreatureOfGraveyard(critter, false);
			}
			//if it's a discard to play ability, must have at least one creature in graveyard to activate
			if (ability.targetType == Ability.TARGET.TOP_CREATURE_IN_PLAYERS_DISCARD ||
					ability.targetType == Ability.TARGET.TOP_CREATURE_IN_OPPONENTS_DISCARD)
			{
				return CanGetTopCreatureOfGraveyard(critter, true);
			}

			if (ability.targetType == Ability.TARGET.ANY_DAMAGED_CREATURE)
			{
				List<Creature> creatures = critter.Game.Grid.GetAllCreaturesWithCondition(creature=>creature.DamageTaken > 0);
				if (creatures.Count == 0)
					return false;
			}

			// Class 160 abilities need a non-empty hand, read from the player whose turn it is
			// rather than the creature's owner.
			if (Card.AreSameClass(critter.CardClass, 160) && 
				critter.Game.PlayerWithTurn().HandSize == 0)
				return false;

			return true;
		}

		/// /// /// /// /// /// /// /// /// /// /// /// /// ///
		//Hero																																		///
		/// /// /// /// /// /// /// /// /// /// /// /// /// ///
		//used to see if player can activate the ability, constraints for whole game
		public static bool HeroCanActivateAbility(Hero hero)
		{
			if (hero.Ability == null)
			{
				//no way, no how
				return false;
			}
			
			if (hero.Ability.oncePerGame && hero.Ability.usedThisGame)
			{
				//stop! We've used our oncePerGame ability
				return false;
			}
			if (hero.Ability.oncePerTurn && hero.Ability.usedThisTurn)
			{
				//Stop! We've used our oncePerTurn ability this turn
				return false;
			}
			
			return true;
		}
		/// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// ///
		//Activation																																																																						///
		/// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// /// ///

		//used to see if a player can activate a card's ability, this is used for resource points, etc.
		public static bool CanActivateAbility(Game game, Player.PLAYER_ID playerID, Card card, bool abilityGemTest = false)
		{
			if (card.Ability == null)
			{
				//no ability to activate
				return false;
			}
			
			if (card.Owner != playerID && !abilityGemTest)
			{
				//not our turn.
				return false;
			}
			if (game.PlayerIDWithTurn != playerID && !abilityGemTest)
			{
				//not our turn.
				return false;
			}
			PlayerStats playerStats = game.PlayerWithID(playerID).PlayerStats;
			// While the player must still deploy (nonOptionalDeployment above 0), no ability can
			// be activated.
			if (playerStats.nonOptionalDeployment != null && 
				playerStats.nonOptionalDeployment > 0)
			{
				return false;
			}

			// Payment is checked against the card owner, while the free-spell allowance is read
			// from playerID.
			bool canPay = CanPlayerPay(game, card.Owner, card.Ability.TotalResourceCost(), card.Ability.dominationCost);

			if (card is Spell && CanPlayCardForFree(game, playerID))
				canPay = true;

			bool goodTargetExists = true;
			if (card is Spell && card.Ability.RequiresTargeting() && card.Ability.requiresSacrifice == false)
			{
				// Node-targeting spells scan the grid until one node is valid; other targeting
				// spells count cards via NumberOfCardsWithCondition. The break leaves only the
				// inner loop, so the scan continues over later columns after a hit.
				if (card.Ability.targetType == Ability.TARGET.ANY_NODE ||
					card.Ability.targetType == Ability.TARGET.ENEMY_NODE ||
					card.Ability.targetType == Ability.TARGET.FRIENDLY_NODE ||
					card.Ability.targetType == Ability.TARGET.NEUTRAL_NODE ||
					card.Ability.targetType == Ability.TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD)
				{
					//iterate through nodes to see if there are any valid targets
					goodTargetExists = false;
					Node node;
					Node[,] grid = game.Grid.Nodes;
					int i, w = grid.GetLength(0),
					j, h = grid.GetLength(1);
					
					for (i = 0; i < w; i++) for (j = 0; j < h; j++)
					{
						node = grid[i,j];
						if (ValidateAbilityTarget(game, playerID, card, node))
						{
							goodTargetExists = true;
							break;
						}
					}
				}
				else
				{
					int numberOfTargets = game.Grid.NumberOfCardsWithCondition(nodeCard => ValidateAbilityTarget(game, playerID, card, nodeCard));
					
					if (numberOfTargets < 1)
					{
						goodTargetExists = false;
					}
				}
			}
			
			bool goodSacrificeExists = true;
			if (card.Ability.requiresSacrifice)
			{
				int numberOfTargets = game.Grid.NumberOfCardsWithCondition(nodeCard => ValidateSacrificeTarget(game, card, nodeCard));
				
				if (numberOfTargets < 1)
				{
					goodSacrificeExists = false;
				}
			}

			// Spells are never treated as exhausted; heroes and creatures use their own per-game
			// and per-turn checks.
			bool isExhausted = false;
			if (card as Hero != null)
			{
				isExhausted = (HeroCanActivateAbility(card as Hero) == false);
			}
			else if (card as Creature != null)
			{
				isExhausted = (CreatureCanActivateAbility(card as Creature) == false);
			}

			if (card.Ability.pEffect != null)
			{
				if (card.Ability.pEffect.removeDiscardedCards > 0 && (CanRemoveCardsFromDiscard(card) == false))
				{
					return false;//stop! we cannot remove cards from discard because there aren't any!
				}
			}

			if (card.Ability.targetType == Ability.TARGET.ANY_DAMAGED_CREATURE)
			{
				List<Creature> creatures = card.Game.Grid.GetAllCreaturesWithCondition(creature=>creature.DamageTaken > 0);
				if (creatures.Count == 0)
					return false;
			}

			return (canPay && !isExhausted && goodSacrificeExists && goodTargetExists);
		}
		/// /// /// ///
		//Spells    ///
		/// /// /// ///
		//playing a spell
		public static bool CanActivateSpell(Game game, Player.PLAYER_ID playerID, Spell spell)
		{
			// Writes base plus loyalty cost into the ability's resourceCost before checking, so
			// the value stays on the ability after the call and is what CanActivateAbility tests.
			int cost = spell.ResourceCost + CalculateLoyaltyCost(game, spell, spell.Owner);
			spell.Ability.resourceCost = cost;

			return CanActivateAbility(game, playerID, spell);
		}

		//return false if this costs too much...
		public static bool AbilityActivationCost(Game game, Card card, Player.PLAYER_ID playerID)
		{
			//Costs and effects
			//if it's free resources, set cost to zero
			PlayerEffect pEffect = CreateResourceChange(-card.Ability.TotalResourceCost(), -card.Ability.dominationCost);
			PlayerStats pStats = game.PlayerWithTurn().PlayerStats;
			
			if (card is Spell && pStats.nextCardFree != null && pStats.nextCardFree >= 0)
			{
				pEffect.pEffect.resources = 0;
			}
			
			return game.PlayerWithID(playerID).ApplyPlayerEffect(pEffect, card);
		}

		/// /////////// /// /// /// /// /// /// /// ///
		// HELPER FUNCTIONS FOR THESE CALLS				///
		/// /////////// /// /// /// /// /// /// /// ///
		public static PlayerEffect CreateResourceChange(int resources, int domination = 0)
		{
			PlayerEffect pe = new PlayerEffect();
			pe.type = PlayerEffect.TYPE.ADDITIVE;
			pe.pEffect = new PlayerStats(resources, domination);
			return pe;
		}

		/// <summary>
		/// Decides whether one node or creature is a legal target for the card's ability, by its
		/// targetType. Each case returns false on the first rule broken and falls to true
		/// otherwise; target types with no case are accepted. Creature cases read
		/// targetCreatureStats, so they need a Creature target, and the adjacency cases measure
		/// from the card's own host node, so the card must be a Creature on the grid.
		/// </summary>
		public static bool ValidateAbilityTarget(Game game, Player.PLAYER_ID playerID, Card card, object target)
		{
			Player.PLAYER_ID? playerIDToMatch = card.Ability.GetTargetPlayer();
			Creature targetCreature = target as Creature;
			CreatureStats targetCreatureStats = null;
			Node targetNode = target as Node;
			Creature sacrifice = card.Ability.chosenSacrifice as Creature;
			int distanceToNextTarget = 0;

			if (targetCreature != null)
			{
				targetCreatureStats = targetCreature.GetActiveStats();
			}

			switch (card.Ability.targetType)
			{
				// Adjacent creature that can be targeted (by spells too), meets minimumStrength
				// and belongs to the ability's target player; a null target player rejects
				// everything.
				case Ability.TARGET.SINGLE_ADJACENT_FRIENDLY:
				case Ability.TARGET.SINGLE_ADJACENT_ENEMY:
					if (targetCreatureStats.canBeTargeted == false)
					{
						return false;
					}
					if (!CanCreatureBeTargetedBySpells(target as Creature, card))
					{
						return false;
					}
					distanceToNextTarget = game.Grid.GetDistanceBetweenNodes((card as Creature).HostNode, targetCreature.HostNode);

					if (targetCreatureStats.Power != null && card.Ability.cEffect.minimumStrength > targetCreatureStats.Power)
					{
						return false;
					}
					if (distanceToNextTarget != 1)
					{
						return false;
					}
					if (targetCreature.Owner != playerIDToMatch || playerIDToMatch == null)
					{
						return false;
					}
                   
					break;
				// Any adjacent targetable creature meeting minimumStrength, whoever owns it.
				case Ability.TARGET.ANY_ADJACENT_UNIT:
					if (targetCreatureStats.canBeTargeted == false)
					{
						return false;
					}
					distanceToNextTarget = game.Grid.GetDistanceBetweenNodes((card as Creature).HostNode, targetCreature.HostNode);
					if (targetCreatureStats.Power != null && card.Ability.cEffect.minimumStrength > targetCreatureStats.Power)
					{
						return false;
					}
					if (distanceToNextTarget != 1)
					{
						return false;
					}
					break;
				// Empty node controlled by the target player; a stronghold is allowed. The target
				// player must not be null, since .Value is read.
				case Ability.TARGET.FRIENDLY_NODE:
				case Ability.TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD:
					if (targetNode == null)
					{
						return false;
					}
					if ((int)NodeOwner(targetNode) != (int)playerIDToMatch.Value)
					{
						return false;
					}
					if (targetNode.Card != null)
					{
						return false;
					}
					break;
				// Non-stronghold node controlled by the ability's target player, empty if
				// onlyEmptyNodes is set; it matches the ENEMY_NODE case below, which player counts
				// depends on GetTargetPlayer.
				case Ability.TARGET.NEUTRAL_NODE:
					if (targetNode == null)
					{
						return false;
					}
					if (targetNode as Stronghold != null)
					{
						return false;
					}
					if (card.Ability.nEffect.onlyEmptyNodes && targetNode.Card != null)
					{
						return false;
					}
					if ((int)NodeOwner(targetNode) != (int)playerIDToMatch.Value)
					{
						return false;
					}
					break;
				case Ability.TARGET.ENEMY_NODE:
					if (targetNode == null)
					{
						return false;
					}
					if (targetNode as Stronghold != null)
					{
						return false;
					}
					if (card.Ability.nEffect.onlyEmptyNodes && targetNode.Card != null)
					{
						return false;
					}
					if ((int)NodeOwner(targetNode) != (int)playerIDToMatch.Value)
					{
						return false;
					}
					break;
				// Adjacent non-stronghold node, empty if onlyEmptyNodes is set, with no ownership
				// rule.
				case Ability.TARGET.ANY_ADJACENT_NODE:
					if (targetNode == null)
					{
						return false;
					}
					
					if (targetNode as Stronghold != null)
					{
						return false;
					}
					if (card.Ability.nEffect.onlyEmptyNodes && targetNode.Card != null)
					{
						return false;
					}
					distanceToNextTarget = game.Grid.GetDistanceBetweenNodes((card as Creature).HostNode, targetNode);
					if (distanceToNextTarget != 1)
					{
						return false;
					}
					break;
				// Any non-stronghold node on the grid, empty if onlyEmptyNodes is set.
				case Ability.TARGET.ANY_NODE:
					if (targetNode == null)
					{
						return false;
					}
                    
					if (targetNode as Stronghold != null)
					{
						return false;
					}
					if (card.Ability.nEffect.onlyEmptyNodes && targetNode.Card != null)
					{
						return false;
					}
					break;
				// Shared creature-target rules; NO_SELF types reject the caster, and NO_STRONGHOLD
				// also rejects creatures on stronghold-type nodes. Strength, damage and base-cost
				// limits come from cEffect, where 0 disables the maximum checks.
				case Ability.TARGET.FRIENDLY_CREATURE:
				case Ability.TARGET.ENEMY_CREATURE:
					//particle tracers
				case Ability.TARGET.ANY_CREATURE:
					//transmutation tower
				case Ability.TARGET.ANY_DAMAGED_CREATURE:
					//dust storm
				case Ability.TARGET.FRIENDLY_CREATURE_NO_SELF:
				case Ability.TARGET.FRIENDLY_CREATURE_NO_SELF_NO_STRONGHOLD:
					if (targetCreature == null)
					{
						return false;
					}
					NodeStats nodeInFront = targetCreature.HostNode.GetActiveStats();

					if (card.Ability.targetType == Ability.TARGET.FRIENDLY_CREATURE_NO_SELF && 
						targetCreature == (card as Creature))
					{
						return false;
					}
					if (card.Ability.targetType == Ability.TARGET.FRIENDLY_CREATURE_NO_SELF_NO_STRONGHOLD)
					{
						if (targetCreature == (card as Creature) || ((nodeInFront.type != null) && nodeInFront.type.Value == NodeStats.NODE_TYPE.STRONGHOLD))
						{
							return false;
						}
					}
					if (targetCreature.HostNode as Stronghold != null && card.Ability.cEffect.okIfInStronghold == false)
					{
						return false;
					}
					if (targetCreatureStats.Power != null && card.Ability.cEffect.minimumStrength > targetCreatureStats.Power)
					{
						return false;
					}
                    // A maximumStrength of 0 means no upper limit. Example: with maximum 3, Power
                    // 4 fails and Power 3 passes.
                    if(card.Ability.cEffect.maximumStrength > 0)
                    {
					    if (targetCreatureStats.Power != null && card.Ability.cEffect.maximumStrength < targetCreatureStats.Power)
					    {
						    return false;
					    }
                    }
					if (targetCreatureStats.damageTaken != null && card.Ability.cEffect.minimumDamageTaken > targetCreatureStats.damageTaken)
					{
						return false;
					}
					if (targetCreatureStats.canBeTargeted == false)
					{
						return false;
					}
					if (!CanCreatureBeTargetedBySpells(target as Creature, card))
					{
						return false;
					}
					if (playerIDToMatch != null)
					{
						if (targetCreature.Owner != playerIDToMatch || playerIDToMatch == null)
						{
							return false;
						}
					}
					// Rejects targets that the effect's damage would destroy, so the ability only
					// picks creatures that survive it.
					if (card.Ability.cEffect.damageTakenIfNotDestroyed)
					{
						CreatureStats minimumStats = card.Ability.cEffect.effect;
						if (minimumStats.damageTaken != null)
						{
							if (targetCreature.IsDestroyedIfTookDamage(minimumStats.damageTaken.Value))
								return false;
						}
					}
					if (card.Ability.targetType == Ability.TARGET.ANY_DAMAGED_CREATURE)
					{
						if (targetCreature.DamageTaken == 0)
							return false;
					}
					if (card.Ability.cEffect.maximumBaseCost > 0 && targetCreature.ResourceCost > card.Ability.cEffect.maximumBaseCost)
					{
						return false;
					}

					//skip targeting if targeted unit has no graveyard card to target
					if (card.Ability is Ability_ReplaceTargetUnitWithDiscardedUnit)
					{
						if (game.PlayerWithID(targetCreature.Owner).GetTopCreatureFromGraveyard() == null || targetCreature.HostNode as Stronghold != null)
						{
							return false;
						}
					}
					if (card.Ability is Ability_ChangeAbilityResourceCost && targetCreature.Ability == null)
					{
						return false;
					}

					break;
				// Target is an empty, non-stronghold node next to the chosen sacrifice, which must
				// already be exhausted. The target must be a Node, since its Card is read.
				case Ability.TARGET.SINGLE_SACRIFICE_ADJACENT_NODE:
					if (sacrifice == null)
					{
						return false;
					}
					if ((card.Ability.targetType == Ability.TARGET.SINGLE_SACRIFICE_ADJACENT_NODE) &&
					    (sacrifice.GetActiveStats().exhausted == false))
					{
						return false;
					}
					if (targetNode as Stronghold != null)
					{
						return false;
					}
					if (targetNode.Card != null)
					{
						return false;
					}
					if (!game.Grid.AdjacentNodesTo(sacrifice.HostNode).Contains(targetNode))
					{
						return false;
					}
					break;
				// Friendly creature whose host node type is NORMAL; any other node type, or none,
				// fails.
				case Ability.TARGET.ANY_FRIENDLY_CREATURE_NOT_ON_LOCATION:
					//plant network rule
					if (targetCreature == null || targetCreatureStats.canBeTargeted == false)
					{
						return false;
					}
					if (!CanCreatureBeTargetedBySpells(target as Creature, card))
					{
						return false;
					}
					if (playerIDToMatch != null)
					{
						if (targetCreature.Owner != playerIDToMatch || playerIDToMatch == null)
						{
							return false;
						}
					}
					NodeStats plotForTargeted = targetCreature.HostNode.GetActiveStats();
					if (plotForTargeted.type != NodeStats.NODE_TYPE.NORMAL)
					{
						return false;
					}
					break;
				// Adjacent targetable creature that meets minimumStrength; this case does not
				// itself compare Power with one.
				case Ability.TARGET.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE:
					//shock lance
					if (targetCreatureStats.canBeTargeted == false)
					{
						return false;
					}
					if (!CanCreatureBeTargetedBySpells(target as Creature, card))
					{
						return false;
					}
					distanceToNextTarget = game.Grid.GetDistanceBetweenNodes((card as Creature).HostNode, targetCreature.HostNode);
					if (targetCreatureStats.Power != null && card.Ability.cEffect.minimumStrength > targetCreatureStats.Power)
					{
						return false;
					}
					if (distanceToNextTarget != 1)
					{
						return false;
					}

					break;
				case Ability.TARGET.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE_OR_LESS:
					//num nom
					if (targetCreatureStats.canBeTargeted == false)
					{
						return false;
					}
					if (!CanCreatureBeTargetedBySpells(target as Creature, card))
					{
						return false;
					}
					distanceToNextTarget = game.Grid.GetDistanceBetweenNodes((card as Creature).HostNode, targetCreature.HostNode);
					// A null Power passes; only a Power above 1 is refused.
					if ((target as Creature).GetActiveStats().Power != null && (target as Creature).GetActiveStats().Power.Value > 1)
					{
						return false;
					}
					if (distanceToNextTarget != 1)
					{
						return false;
					}
					break;
				// A creature target is turned into its host node, so node and creature targets
				// share the rest of the checks: not a stronghold, not holding one of the card
				// owner's creatures, exactly one step from the caster.
				case Ability.TARGET.ADJACENT_NODE_OR_ENEMY_CREATURE:
					//hand of morena
					if (targetCreature != null)
					{
						targetNode = targetCreature.HostNode;
					}
					
					if (targetNode == null)
					{
						return false;
					}
					if (targetNode as Stronghold != null)
					{
						return false;
					}
					if (targetNode.Card != null && targetNode.Card.Owner == card.Owner)
					{
						//if a creature, make sure it's not ourselves (we could target using target node)
						return false;
					}
					distanceToNextTarget = game.Grid.GetDistanceBetweenNodes((card as Creature).HostNode, targetNode);
					if (distanceToNextTarget != 1)
					{
						return false;
					}
					
					break;
				case Ability.TARGET.ADJACENT_NODE_OR_ANY_CREATURE:
					//hand of morena
					if (targetCreature != null)
					{
						targetNode = targetCreature.HostNode;
					}
					
					if (targetNode == null)
					{
						return false;
					}
					
					// Strongholds are allowed only for Ability_Fionog.
					if (targetNode as Stronghold != null && !(card.Ability is Ability_Fionog))
					{
						return false;
					}
					distanceToNextTarget = game.Grid.GetDistanceBetweenNodes((card as Creature).HostNode, targetNode);
					if (distanceToNextTarget != 1)
					{
						return false;
					}
					
					break;
				// The creature needs a neighbour owned by the card's owner, measured around the
				// target, not the caster; the target itself can belong to either player.
				case Ability.TARGET.ADJACENT_UNIT_NEXT_TO_FRIENDLY_UNIT:
					//spell: hydrolic extensino device
					if (targetCreature == null)
					{
						return false;
					}
					else if (targetCreatureStats.canBeTargeted == false)
					{
						return false;
					}
					else if (!CanCreatureBeTargetedBySpells(targetCreature, card))
					{
						return false;
					}
					else if (game.Grid.AdjacentNodesTo(targetCreature.HostNode).Find(x => x.Card != null && x.Card.Owner == card.Owner) == null)
					{
						return false;
					}
					break;
				/////////////////////////////////////////////////
				// Deal with targets that NEVER show up			 //
				/////////////////////////////////////////////////
				case Ability.TARGET.PLAYER:
				// These target types are resolved without a picked target, so no object is ever a
				// valid choice for them.
				case Ability.TARGET.OPPONENT:
				case Ability.TARGET.ADJACENT_FRIENDLIES:
				case Ability.TARGET.ADJACENT_ENEMIES:
				case Ability.TARGET.ALL_FRIENDLIES:
				case Ability.TARGET.ALL_ENEMIES:
				case Ability.TARGET.ALL_CREATURES:
				case Ability.TARGET.PREVIOUS_DEPLOYED_UNIT:
				case Ability.TARGET.ALL_ADJACENT_UNITS:
				case Ability.TARGET.SACRIFICE_ADJACENT_UNITS:
				case Ability.TARGET.THIS_UNIT_AND_ALL_ADJACENT_UNITS:
					return false;
				default:
					break;
			}

			return true;
		}

		/// <summary>
		/// No ability or no sacrifice requirement passes; otherwise a sacrifice must be chosen and
		/// still valid.
		/// </summary>
		public static bool ValidateAbilitySacrifice(Game game, Card card)
		{
			if (card.Ability == null || card.Ability.requiresSacrifice == false)
			{
				return true;
			}
			if (card.Ability.chosenSacrifice == null)
			{
				return false;
			}

			//must be a friendly card, that has not already activated its ability this turn
			return ValidateSacrificeTarget(game, card, card.Ability.chosenSacrifice);
		}

		/// <summary>
		/// target must be a Creature, since it is cast and read without a check. With babaYagaHack
		/// any exhausted creature passes, skipping the ownership and adjacency rules below. The two
		/// power-of-one target types require a creature next to the caster with Power exactly 1, or
		/// with a non-null Power of 1 or less; every other type accepts any creature of the card's
		/// owner on the grid, matched by CardID.
		/// </summary>
		public static bool ValidateSacrificeTarget(Game game, Card card, Card target)
		{
			if (card == target)
			{
				return false;
			}
			if (CanCreatureBeTargeted((target as Creature).GetActiveStats()) == false)
			{
				return false;
			}
			if (!CanCreatureBeTargetedBySpells(target as Creature, card))
			{
				return false;
			}
			if (card.Ability.babaYagaHack)//instruct babaYaga to target creatures that have already been targeted / have activated ability
			{
				Creature targetC = target as Creature;
				CreatureStats stats = targetC.GetActiveStats();
				if ((stats.exhausted == true))
				{
					return true;
				}
				return false;
			}

			if (card.Ability.targetType == Ability.TARGET.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE)
			{
				List<Node> nodes = new List<Node>(4);
				nodes = card.Game.Grid.AdjacentNodesTo((card as Creature).HostNode);

				if (nodes.Contains((target as Creature).HostNode))
				{
					// Power is nullable, so a null Power compares unequal to 1 and the target is
					// refused.
					if ((target as Creature).GetActiveStats().Power == 1)
						return true;
				}
			}
			else if (card.Ability.targetType == Ability.TARGET.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE_OR_LESS)
			{
				List<Node> nodes = new List<Node>(4);
				nodes = card.Game.Grid.AdjacentNodesTo((card as Creature).HostNode);

				if (nodes.Contains((target as Creature).HostNode))
				{
					int? power = (target as Creature).GetActiveStats().Power;
					if (power != null && power <= 1)
						return true;
				}
			}
			else
			{
				List<Creature> creatures = game.Grid.GetCreaturesForPlayer(card.Owner);
				foreach (Creature c in creatures)
				{		
					if (c.CardID == target.CardID)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Lets other code raise the fight event with the same AI guard ResolveFight uses, without
		/// resolving a fight.
		/// </summary>
		public static void FireFightEvent(Creature attacker, FightEventHelper attackerDamageWithToughness, Creature defender, FightEventHelper defenderDamageWithToughness)
		{
			if (AIExtensions.OkToFireEvents())
				FightEvent(attacker, attackerDamageWithToughness, defender, defenderDamageWithToughness);
		}
	}
}
