using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace GarbeRio.GameEngine
{
	public class Ability
	{
		public enum TargetingType
		{
			None,
			Creature,
			Node
		}

		/// <summary>
		/// Only SELF has an explicit value and the rest count up from it. Inserting a member shifts
		/// the number of every later member.
		/// </summary>
		public enum TARGET
		{
			SELF = 1,														// 1 - Self
			FRIENDLY_CREATURE,												// 2 - Friendly Creature
			ENEMY_CREATURE,													// 3 - Enemy Creature
			FRIENDLY_NODE,													// 4 - Friendly Node
			NEUTRAL_NODE,													// 5 - Neutral Node
			ENEMY_NODE,														// 6 - Enemy Node
			PLAYER,															// 7 - Player
			OPPONENT,														// 8 - Opponent
			ENEMIES_NOT_ON_A_LOCATION,										// 9 - Enemies Not on a Location
			ADJACENT_FRIENDLIES,											// 10 - Adjacent Friendlies
			ADJACENT_ENEMIES,												// 11 - Adjacent Enemies
			SINGLE_ADJACENT_FRIENDLY,										// 12 - Single Adjacent Friendly
			SINGLE_ADJACENT_ENEMY,											// 13 - Single Adjacent Enemy
			ALL_FRIENDLIES,													// 14 - All Friendlies
			ALL_ENEMIES,													// 15 - All Enemies
			ADJACENT_NODES,													// 16 - Adjacent Nodes
			ALL_CREATURES,													// 17 - All Creatures
			PREVIOUS_DEPLOYED_UNIT,											// 18 - Previous Deployed Unit
			ANY_CREATURE,													// 19 - Any Creature
			ANY_NODE,														// 20 - Any Node
			ANY_ADJACENT_UNIT,												// 21 - Any Adjacent Unit
			ALL_ADJACENT_UNITS,												// 22 - All Adjacent Units
			SACRIFICE_ADJACENT_UNITS,										// 23 - Sacrificed All Adjacent Units
			ADJACENT_ENEMY_NODES,											// 24 - Adjacent Enemy Nodes
			SINGLE_SACRIFICE_ADJACENT_NODE,									// 25 - Sacrifice One Adjacent Node
			PREVIOUS_ATTACKED_UNIT,											// 26 - Previous Attacked Unit
			ALL_CREATURES_IN_PLAYERS_DISCARD,								// 27 - All Creatures In Players Discard
			TOP_CREATURE_IN_PLAYERS_DISCARD,								// 28 - Top Creature in Players Discard
			ANY_DAMAGED_CREATURE,											// 29 - Any Damaged Creature
			ANY_ADJACENT_NODE,												// 30 - Any Adjacent Node
			TOP_CREATURE_IN_OPPONENTS_DISCARD,								// 31 - Top Creature in Opponents Discard
			ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD,						// 32 - All Friendly Nodes Including Stronghold
			ANY_FRIENDLY_CREATURE_NOT_ON_LOCATION,							// 33 - Any Friendly Creaure Not on Location
			ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE,						// 34 - Any Adjacent Creature With Power of One
			THIS_UNIT_AND_ALL_ADJACENT_UNITS,								// 35 - This Unit AND All Adj Units
			TOP_ACTION_IN_PLAYERS_DISCARD,									// 36 - Top Action in Players Discard
			TOP_ACTION_IN_OPPONETS_DISCARD,									// 37 - Top Action in OPPONETS Discard
			ADJACENT_NODE_OR_ENEMY_CREATURE,								// 38 - Node or Any Enemy Creature
			ADJACENT_NODE_OR_FRIENDLY_CREATURE,								// 39 - Node or any friendly Creature
			ADJACENT_NODE_OR_ANY_CREATURE,									// 40 - Node or any Creature
			TOP_CARD_IN_OPPONENT_DISCARD,									// 41 - Top Card in Opponent Discard
			ADJACENT_UNIT_NEXT_TO_FRIENDLY_UNIT,							// 42 - Adjacent Unit Next To Friendly Unit
			ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE_OR_LESS,				// 43 - Any Adjacent Creature With Power of One or less (this includes zero)
			FRIENDLY_CREATURE_NO_SELF,                                      // 44 - Friendly Creature Not This Creature
            FRIENDLY_CREATURE_NO_SELF_NO_STRONGHOLD,								// 45 - Friendly Creature Not This Creature And Not a Stronghold
        }

        /// <summary>
        /// When set on this ability or on its Game, the start and end events and quest triggers in
        /// Activate and AfterAbilityActivation are skipped.
        /// </summary>
        public bool AI_COPY = false;

		//the unique ID of this specific ability (also will match the same ID used in any other ability that is exactly the same)
		public int abilityID;

		//optional ID used by scripts to determine which kind of ability (but not specific ability) this is
		//this is useful for scripts and constants to know a kind of ability so they can turn it on or off
		public int hardCodedAbilityID;

		//optional hard coded description
		public string debugDescription;

		//description of the effect of using it
		public int descriptionKey;

		//cost of the ability
		public int resourceCost;
		/// <summary>
		/// Added to resourceCost by TotalResourceCost, for example 3 + 1 = 4.
		/// </summary>
		public int increaseResourceCost = 0;

		public int dominationCost;

		//does the ability exhaust the card?
		public bool exhausts;

		//does the ability destroy the card (for one-time use abilities)
		public bool discards;

		//what type of triggering event is this ability (ie. on play)
		public GameConstants.Trigger? trigger;

		//can this ability only be used once per turn
		public bool oncePerTurn;

		// has this ability been used this turn
		public bool usedThisTurn;

		// can this ability be used only once in a game
		public bool oncePerGame;
		public bool usedThisGame;

		//does the card have to be sacrificed to activate this ability?
		public bool requiresSacrifice;

		//info for recommending targeting to the player
		public Ability.TARGET recommendedTargetType;

		//what does the ability target:  self or another card, or hero, etc...
		public Ability.TARGET targetType;

		//this is all of the triggered effects that can be applied to another card (via a binder spell, or to a player.
		public CreatureEffect cEffect;
		public PlayerEffect pEffect;
		public NodeEffect nEffect;

		//when an ability is requires sacrifice this will hold which card was chosen
		public Card chosenSacrifice;

		public int dominationGain;

		public bool babaYagaHack;

		//the card that owns this ability
		public Card card;

		// Targeting, sacrifice and pre activation hooks.
		public static event System.Action<Card> TargetingRequiredEvent;
		public static event System.Action<Card> SacrificeRequiredEvent;
		public static event System.Action<Card, Player.PLAYER_ID, List<Creature>> BeforeAbilityActivated;

        // Start and end of an ability, and explosions.
        public static event System.Action<Card> StartOfAbility;
		public static event System.Action<Card> EndOfAbility;
		public static event System.Action<Creature> Explosion;

		// For whole board effects like Fatal Entanglement.
		public static event System.Action<Card> WholeBoardEffect;

		// Board action effect like buffs, debuffs, copy creature which can be used in logs.
		public static event System.Action<bool> EffectAdded;

		// Player activated the ability.
		public static event System.Action<Card, Player.PLAYER_ID> AbilityActivated;

        public Ability(Card owner)
		{
			card = owner;
		}

		public Ability(Ability c) : this( c, false)
		{
			
		}

		/// <summary>
		/// increaseResourceCost, the used flags, chosenSacrifice and card are not copied, so a copy
		/// starts unused, with a null card and the base cost. Each effect is rebuilt as a new
		/// object, so the copy and the source never share the same instance.
		/// </summary>
		public Ability(Ability c, bool AI_copy)
		{
			this.AI_COPY = AI_copy;
			abilityID = c.abilityID;
			hardCodedAbilityID = c.hardCodedAbilityID;
			debugDescription = c.debugDescription;
			descriptionKey = c.descriptionKey;
			resourceCost = c.resourceCost;
			dominationCost = c.dominationCost;
			exhausts = c.exhausts;
			discards = c.discards;
			targetType = c.targetType;
			recommendedTargetType = c.recommendedTargetType;
			trigger = c.trigger;
			oncePerTurn = c.oncePerTurn;
			oncePerGame = c.oncePerGame;
			requiresSacrifice = c.requiresSacrifice;
			dominationGain = c.dominationGain;
			babaYagaHack = c.babaYagaHack;

			if(c.cEffect != null)
				cEffect = new CreatureEffect(c.cEffect);

			if(c.pEffect != null)
				pEffect = new PlayerEffect(c.pEffect);

			if(c.nEffect != null)
				nEffect = new NodeEffect(c.nEffect);
		}

		protected void FireSacrificeRequiredEvent()
		{
			if(SacrificeRequiredEvent != null)
			{
				SacrificeRequiredEvent(card);
			}
		}

		/// <summary>
		/// For example, resourceCost 2 with increaseResourceCost 1 gives 3.
		/// </summary>
		public int TotalResourceCost()
		{
			return resourceCost + increaseResourceCost;
		}

		/// <summary>
		/// Entry point for using the ability. It returns false only when it must stop and wait for
		/// the player, or when Customization refuses; it returns true otherwise, even if no branch
		/// below matched and nothing was applied. The sacrifice check comes before the targeting
		/// check, so a player is asked for the sacrifice first.
		/// </summary>
		public virtual bool Activate()
		{
			if(!AI_COPY && !card.Game.AI_COPY)
			{
				if(StartOfAbility != null)
					StartOfAbility(card);

				//QuestManager Update.
				QuestManager.Instance.Trigger(QuestManager.Triggers.BEFORE_ABILITY_USED, this);
			}

			//if a sacrifice is required and one is not chosen - request one, otherwise exit activation for now
			if( this.requiresSacrifice && chosenSacrifice == null )
			{
				  if(SacrificeRequiredEvent != null)
						SacrificeRequiredEvent(card);

				  return false;
			}

			//if a target is required and one is not chosen - request one, otherwise exit activation for now
			if( this.RequiresTargeting() )
			{
				  if(TargetingRequiredEvent != null)
						TargetingRequiredEvent(card);

				  return false;
			}

			//all of these can have something prevent them from activating
			if( trigger == null )
			{
				  // Only abilities with no trigger can be refused by Customization at this point.
				  if(!Customization.ValidateAbilitySacrifice( card.Game, card))
						return false;
			}

			//spells that will be played for free
			if(this.card is Spell )
			{
				if( this.trigger == null )
				{
					// The free card belongs to the player whose turn it is. It is cleared once any
					// untriggered spell activates.
					PlayerStats playerstat = this.card.Game.PlayerWithTurn().PlayerStats;

					//reset the free card
					if(playerstat.nextCardFree != null)
						 playerstat.nextCardFree = null;
				}
			}

			//take care of different kinds of creature targeted abilities
			if( this.targetType == TARGET.ADJACENT_ENEMIES ||
				this.targetType == TARGET.ADJACENT_FRIENDLIES ||
				this.targetType == TARGET.ALL_ADJACENT_UNITS ||
				this.targetType == TARGET.ALL_ENEMIES ||
				this.targetType == TARGET.ALL_FRIENDLIES ||
				this.targetType == TARGET.ALL_CREATURES ||
				this.targetType == TARGET.PREVIOUS_DEPLOYED_UNIT ||
				this.targetType == TARGET.SACRIFICE_ADJACENT_UNITS ||
				this.targetType == TARGET.PREVIOUS_ATTACKED_UNIT ||
				this.targetType == TARGET.ANY_DAMAGED_CREATURE ||
				this.targetType == TARGET.ANY_FRIENDLY_CREATURE_NOT_ON_LOCATION ||
				this.targetType == TARGET.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE ||
				this.targetType == TARGET.THIS_UNIT_AND_ALL_ADJACENT_UNITS ||
				this.targetType == TARGET.ADJACENT_UNIT_NEXT_TO_FRIENDLY_UNIT ||
				this.targetType == TARGET.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE_OR_LESS ||
                this.targetType == TARGET.FRIENDLY_CREATURE_NO_SELF ||
                this.targetType == TARGET.FRIENDLY_CREATURE_NO_SELF_NO_STRONGHOLD)
			{
				this.ActivateCreatureTargetedAbility();
			}
			else if( this.targetType == TARGET.ADJACENT_NODES ||
					 this.targetType == TARGET.ADJACENT_ENEMY_NODES ||
					 this.targetType == TARGET.FRIENDLY_NODE ||
					 this.targetType == TARGET.ANY_ADJACENT_NODE ||
					 this.targetType == TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD ||
					 this.targetType == TARGET.ADJACENT_NODE_OR_ENEMY_CREATURE ||
					 this.targetType == TARGET.ADJACENT_NODE_OR_ANY_CREATURE)
			{
				this.ActivateNodeTargetedAbility();
			}
			else if(this.targetType == TARGET.ALL_CREATURES_IN_PLAYERS_DISCARD)
			{
				List<Creature> targets = this.card.Game.PlayerWithID(this.card.Owner).GetAllCreaturesFromGraveyard();
				this.ActivateCreatureAbility(targets);
			}
			else if(this.targetType == TARGET.TOP_CREATURE_IN_PLAYERS_DISCARD ||
					this.targetType == TARGET.TOP_CREATURE_IN_OPPONENTS_DISCARD)
			{
				Player.PLAYER_ID discardPlayer = this.card.Owner;
				if(this.targetType == TARGET.TOP_CREATURE_IN_OPPONENTS_DISCARD)
					discardPlayer = Game.OpponentOfPlayerID(this.card.Owner);

				Creature except = null;
				if(this.card is Creature)
					except = (Creature)this.card;

				Creature c = this.card.Game.PlayerWithID(discardPlayer).GetTopCreatureFromGraveyard(except);
				if(c != null)
				{
					this.ActivateCreatureAbility(new List<Creature>() { c });
				}
			}
			else if(this.targetType == TARGET.TOP_ACTION_IN_PLAYERS_DISCARD ||
					this.targetType == TARGET.TOP_ACTION_IN_OPPONETS_DISCARD)
			{
				this.ActivatePlayerAbility();
			}
			else if( this.targetType == TARGET.SELF )
			{
				  List<Creature> targets = new List<Creature>();
				  targets.Add( this.card as Creature );
				  this.ActivateCreatureAbility( targets );
			}
			//we have player ability, process it
			else if( this.targetType == TARGET.PLAYER ||
					 this.targetType == TARGET.OPPONENT)
			{
				this.ActivatePlayerAbility();
			}

			return true;
		}

        //activates an ability that targets a creature card
        private bool ActivateCreatureTargetedAbility()
        {
            //see if we need to just target things for one player or both
            Player.PLAYER_ID? targetPlayer = GetTargetPlayer();

            List<Node> targetNodes = new List<Node>(4);
            List<Creature> targetCreatures = new List<Creature>();

            //collect the list of nodes we need to use
            if(this.targetType == TARGET.ADJACENT_ENEMIES ||
               this.targetType == TARGET.ADJACENT_FRIENDLIES ||
               this.targetType == TARGET.ALL_ADJACENT_UNITS)
            {
                // AdjacentNodesTo replaces the preallocated list. These branches require the card
                // to be a Creature with a HostNode, and the sacrifice branches require
                // chosenSacrifice to be set.
                targetNodes = card.Game.Grid.AdjacentNodesTo((card as Creature).HostNode, false);
            }
            else if(this.targetType == TARGET.SACRIFICE_ADJACENT_UNITS)
            {
                targetNodes = card.Game.Grid.AdjacentNodesTo((chosenSacrifice as Creature).HostNode, false);
            }
            else if(this.targetType == TARGET.ALL_CREATURES)
            {
                targetNodes = this.card.Game.Grid.GetAllNodes();

                // The whole-board event is raised only for ALL_CREATURES, not for ALL_ENEMIES or
                // ALL_FRIENDLIES.
                if(AIExtensions.OkToFireEvents())
                    if(WholeBoardEffect != null)
                        WholeBoardEffect(card);
            }
            else if(this.targetType == TARGET.ALL_ENEMIES ||
                    this.targetType == TARGET.ALL_FRIENDLIES)
            {
                targetNodes = this.card.Game.Grid.GetAllNodes();
            }
            else if(this.targetType == TARGET.PREVIOUS_DEPLOYED_UNIT)
            {
                // Requires Game.PreviousUnitDeployed to be set.
                targetNodes.Add(card.Game.PreviousUnitDeployed.HostNode);
            }
            else if(this.targetType == TARGET.PREVIOUS_ATTACKED_UNIT)
            {
                // This returns early and skips the owner filter. A non-creature card falls through
                // with no nodes and ends up with an empty target list.
                if(this.card is Creature)
                {
                    Creature previousAttackedTarget = (this.card as Creature).previousAttackedUnit;
                    if((this.card as Creature).previousAttackedUnit != null)
                        targetCreatures.Add(previousAttackedTarget);

                    this.ActivateCreatureAbility(targetCreatures);
                    return true;
                }
            }
            else if(this.targetType == TARGET.ANY_FRIENDLY_CREATURE_NOT_ON_LOCATION)
            {
                //Get all creature nodes, and then go through them to figure out which ones are not locations
                List<Node> tempNodes = card.Game.Grid.GetAllNodes();

                foreach(Node n in tempNodes)
                {
                    NodeStats ns = n.GetActiveStats();

                    // Same rule as the node filter: uncontrolled nodes never count as friendly.
                    // Only NORMAL nodes are kept.
                    if((int?)ns.controlledBy == (int)targetPlayer.Value)
                    {
                        if(ns.type != null && ns.type == NodeStats.NODE_TYPE.NORMAL)
                            targetNodes.Add(n);
                    }
                }
            }
            else if(this.targetType == TARGET.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE)
            {
                // This uses the neighbours of the sacrificed creature, not of this card, so
                // chosenSacrifice must already be chosen.
                targetNodes = card.Game.Grid.AdjacentNodesTo((chosenSacrifice as Creature).HostNode, false);
            }
            else if(this.targetType == TARGET.THIS_UNIT_AND_ALL_ADJACENT_UNITS)
            {
                targetNodes = card.Game.Grid.AdjacentNodesTo((card as Creature).HostNode, false);
                // The host node is added so the unit itself is affected too. GetTargetPlayer
                // returns null for this type, so units of both sides are included.
                targetNodes.Add((card as Creature).HostNode);
            }
            else if(this.targetType == TARGET.ADJACENT_UNIT_NEXT_TO_FRIENDLY_UNIT)
            {
                // Creatures go straight into targetCreatures, skipping the owner filter below.
                // Each creature is added once, devices are skipped, and a friendly unit next to
                // another friendly unit is included.
                List<Creature> friendlyCreatures = card.Game.Grid.GetCreaturesForPlayer(card.Owner);

                for(int i = 0; i < friendlyCreatures.Count; i++)
                {
                    List<Node> nodes = card.Game.Grid.AdjacentNodesTo(friendlyCreatures[i].HostNode, false);

                    for(int j = 0; j < nodes.Count; j++)
                    {
                        if(nodes[j].Card != null)
                            if(!targetCreatures.Contains(nodes[j].Card))
                                if(!nodes[j].Card.IsDevice)
                                    targetCreatures.Add(nodes[j].Card);
                    }
                }
            }

            //populate target objects based on who we are targeting dealt with above
            foreach(Node targetNode in targetNodes)
            {
                if(targetNode.Card != null)
                {
                    // A null targetPlayer means creatures of either owner are taken.
                    if(targetNode.Card.Owner == targetPlayer || targetPlayer == null)
                    {
                        targetCreatures.Add( targetNode.Card );
                    }
                }
            }

            this.ActivateCreatureAbility( targetCreatures );

            return true;
        }

        public virtual bool ActivateCreatureAbility( List<Creature> targetObjects )
		{
			BeforeAbilityActivation(targetObjects);

			//handle spells
			if(this.card is Spell )
			{
				// A spell leaves the hand before the empty-target exit, so it is spent even when
				// nothing is hit.
				card.Game.PlayerWithID(this.card.Owner).RemoveCardFromHand(this.card);
			}

			// no targets, so just exit quickly
			if( targetObjects == null || targetObjects.Count == 0 )
			{
				AfterAbilityActivation(); // Don't remove this - removes things like Last Stand on Rally the Beast

				return true;
			}

			Creature targetCreature = null;
			// SELF always acts on this card only, whatever list was passed.
			if(targetType == Ability.TARGET.SELF)
			{
				targetObjects = new List<Creature>();
				targetObjects.Add(card as Creature);
			}

			// This loop empties the list it was given, so a caller's list is always left empty
			// afterwards, except for SELF, which gets a new list. Do not reuse a list after
			// passing it in.
			while( targetObjects.Count > 0 )
			{
				targetCreature = targetObjects [0];
				targetObjects.RemoveAt( 0 );

				// Rally the Beast cards do not leave their text in the target's persistent effect
				// list.
				if(!Card.AreSameClass(this.card.CardClass, (int)CardConstants.ClassID.RALLY_THE_BEAST))
				{
					targetCreature.persistentEffectList.Add(card.GetCardText());

					if(!(this is Ability_UnderworldsClaimTriggered))
						AddedEffect(card.GetCardText());
				}

				//check whether the target gets destroyed
				bool destroyDeleriouslyTarget = this.cEffect.destroysTarget && Customization.CanCreatureReceiveEffect(targetCreature.GetActiveStats());

				if(destroyDeleriouslyTarget)
				{
					targetCreature.Destroyed();
				}
				else if(targetCreature.HostNode != null)
				{
					targetCreature.HostNode.NeedsUpdate = true;
					targetCreature.CheckData();
				}

				//do a timed effect if we aren't destroying the target
				if(this.cEffect.lengthInTurns > 0 && !destroyDeleriouslyTarget)
				{
					targetCreature.AddTimeLimitedEffect(new CreatureEffect(this.cEffect));
				}
				else
				{
					// canConquer is nullable, so only an explicit false blocks conquering.
					if(cEffect.effect.canConquer != null && cEffect.effect.canConquer == false)
					{
						cEffect.effect.PreventConquerEffect(this.card);
					}

					if(cEffect.type == CreatureEffect.TYPE.ADDITIVE)
					{
						targetCreature.ApplyAbilityEffectAdditive(cEffect.effect);
					}
					else
					{
						targetCreature.ApplyAbilityEffectReplacing(cEffect.effect, false);
					}

					//remove the target after applying the effect if needed
					if(this.cEffect.removesTarget && Customization.CanCreatureReceiveEffect(targetCreature.GetActiveStats()))
					{
						targetCreature.Removed();
					}
					else if(targetCreature.HostNode != null)
					{
						targetCreature.HostNode.NeedsUpdate = true;
						targetCreature.CheckData();
					}
				}
			}

			AfterAbilityActivation();
			return true;
		}

		public void AddedEffect(CardManager.JsonCard jCard)
		{
		}

		public void AddedEffect(bool isBuff)
		{
		}

		public virtual bool ActivatePlayerAbility( )
		{
			//take care of once per turn stuff
			if(oncePerTurn && usedThisTurn)
				return true;


			BeforeAbilityActivation();

			//handle spells
			if(this.card is Spell )
			{
				card.Game.PlayerWithID(this.card.Owner).RemoveCardFromHand(this.card);
			}

			// This defaults to the owner. That covers PLAYER and both TOP_ACTION discard types;
			// only OPPONENT switches the target.
			Player.PLAYER_ID targetPlayer = card.Owner;

			if( this.targetType == TARGET.OPPONENT )
				targetPlayer = Game.OpponentOfPlayerID( card.Owner );

			card.Game.PlayerWithID( targetPlayer ).ApplyPlayerEffect( pEffect, card );		

			AfterAbilityActivation();
			return true;
		}

		private bool ActivateNodeTargetedAbility()
        {
            //if we only have to target things for one player (single player abilities or adjacency)
            Player.PLAYER_ID? targetPlayer = GetTargetPlayer();

            List<Node> targetNodes = new List<Node>();

            // Only these two types fill the list here. For any other type the list stays empty,
            // but ActivateNodeAbility still runs its before and after steps, including the
            // activation cost.
            if(this.targetType == TARGET.ADJACENT_NODES ||
               this.targetType == TARGET.ADJACENT_ENEMY_NODES)
            {
                targetNodes = card.Game.Grid.AdjacentNodesTo((card as Creature).HostNode, false);
            }

            //remove occupied nodes if the effect only applies to empty nodes
            if(this.nEffect.onlyEmptyNodes)
            {
                // Walk backwards so that RemoveAt does not skip the element that shifts into index
                // i.
                for(int i = targetNodes.Count - 1; i >= 0; i--)
                {
                    if(targetNodes[i].Card != null)
                    {
                        targetNodes.RemoveAt(i);
                    }
                }
            }

            //remove items that are not in players control
            for(int i = targetNodes.Count - 1; i >= 0; i--)
            {
                NodeStats nodeStat = targetNodes[i].GetActiveStats();

                if(targetPlayer != null)
                {
                    // Uncontrolled nodes are always dropped when a player filter applies.
                    if((int?)nodeStat.controlledBy != (int)targetPlayer.Value)
                    {
                        targetNodes.RemoveAt(i);
                    }
                }
            }

            this.ActivateNodeAbility(targetNodes);

            return true;
        }

        public virtual bool ActivateNodeAbility(List<Node> targetObjects)
		{
			BeforeAbilityActivation();

			//handle spells
			if(this.card is Spell )
			{
				// Unlike the creature and player paths, a triggered spell stays in hand here.
				if(this.trigger == null)
				{
					card.Game.PlayerWithID(this.card.Owner).RemoveCardFromHand(this.card);
				}
			}

			//for each targeted node, apply the effect
			foreach(Node targetNode in targetObjects)
			{
				targetNode.ApplyAbilityEffect(this.nEffect);
			}

			AfterAbilityActivation();
			return true;
		}

		/// <summary>
		/// Everything here applies only to abilities with no trigger. The targets argument is null
		/// for player and node abilities.
		/// </summary>
		public void BeforeAbilityActivation(List<Creature> targets = null)
		{
			if(this.trigger == null)
			{
				if(AIExtensions.OkToFireEvents())
				{
					if(BeforeAbilityActivated != null)
						BeforeAbilityActivated(card, this.card.Owner, targets);

					//create an explosion if necessary
					if(Card.AreSameClass(card.CardClass, (int)CardConstants.ClassID.PHOSPHOROUS_GATHERER))
						this.TriggerExplosion();
				}

				if(this.card is Spell)
				{
					// TARGETED_BY_SPELL fires only for a single target, never for the two area
					// types. The sacrifice is also treated as targeted.
					if(targets != null && targets.Count == 1)
					{
						if(this.targetType != TARGET.ALL_CREATURES && this.targetType != TARGET.SACRIFICE_ADJACENT_UNITS)
							targets[0].Trigger(GameConstants.Trigger.TARGETED_BY_SPELL);
					}

					if(this.chosenSacrifice != null)
						this.chosenSacrifice.Trigger(GameConstants.Trigger.TARGETED_BY_SPELL);
				}

				if(this.card is Hero)
					//QuestManager Update.
					QuestManager.Instance.Trigger(QuestManager.Triggers.BEFORE_ABILITY_USED, this);

				this.card.Trigger(GameConstants.Trigger.BEFORE_PRIMARY_ABILITY_USED);
			}
		}

		/// <summary>
		/// The order here matters. The sacrifice is destroyed only after the effects are applied,
		/// because targeting such as SACRIFICE_ADJACENT_UNITS reads chosenSacrifice.HostNode. The
		/// sacrifice is cleared at the end, so the next Activate call asks for a new one.
		/// </summary>
		public void AfterAbilityActivation()
		{
			if(this.card != null)
			{
				// Analytics are reported only for a Hero ability, used on a turn that is not the
				// opposing player's, with a local player that is not the AI.
				if(card.Game.PlayerIDWithTurn != card.Game.OpposingPlayer.PlayerID && !(card.Game.LocalPlayer is AIOpponent) && (card is Hero))
				{
					Debug.Log("Used Hero Ability");
					EventReporter.ReportEvent("MATCH_USED_HERO_ABILITY", true, false, "Hero Name", card.DebugName);
					EventReporter.LogGoogleAnalyticsEventCustomParam("Gameplay", "LogEvent", "HeroAbilityUsed", 0, "HeroName", card.DebugName);
				}
			}

			// Costs and PRIMARY_ABILITY_USED apply only to abilities with no trigger. Triggered
			// abilities are free here.
			if(this.trigger == null)
			{
				Customization.PlayerUsesCardAbility(this.card);
				Customization.AbilityActivationCost(this.card.Game, this.card, this.card.Owner);

				this.card.Trigger(GameConstants.Trigger.PRIMARY_ABILITY_USED);

				if(this.card is Spell)
				{
					GameConstants.Trigger t = this.card.Owner == Player.PLAYER_ID.P1 ? GameConstants.Trigger.P1_USED_ACTION : GameConstants.Trigger.P2_USED_ACTION;
					card.Game.Grid.RelayTriggerToAllCards(t);
				}
			}

			//take care of gaining domination
			if( this.dominationGain > 0 )
			{
				PlayerEffect dominationEffect = Customization.CreateResourceChange( 0, this.dominationGain );
				card.Game.PlayerWithID( this.card.Owner ).ApplyPlayerEffect( dominationEffect, card );
			}

			//see if we need to sacrifice a card
			if( this.requiresSacrifice && this.chosenSacrifice != null )
				this.chosenSacrifice.Destroyed();

			// END_TURN abilities report AbilityActivated like manual ones. Other triggers do not.
			if(trigger == null || trigger == GameConstants.Trigger.END_TURN)
			{
				if(AIExtensions.OkToFireEvents())
				{
					if(AbilityActivated != null)
						AbilityActivated(card, this.card.Owner);
				}
			}

			//destroy the card when the ability discards it
            if( this.discards)
                 this.card.Destroyed();

            // These flags are set on every completed activation, whether or not oncePerTurn or
            // oncePerGame is on.
            usedThisTurn = true;
			usedThisGame = true;

			//clear the chosen sacrifice
			this.chosenSacrifice = null;

			if(!AI_COPY && !card.Game.AI_COPY)
			{
				if(EndOfAbility != null)
					EndOfAbility(card);

				QuestManager.Instance.Trigger(QuestManager.Triggers.AFTER_ABILITY_USED, this);
			}
		}

		/// <summary>
		/// Mirrors the P1 and P2 variants of each trigger so the ability keeps firing for its new
		/// owner. Triggers without a player variant stay the same.
		/// </summary>
		public void SwapOwner()
		{
			// this is called by Card.cs when something transfers owner

			//Swap triggers
			if(trigger == GameConstants.Trigger.START_OF_TURN_P1_EARLY)
				trigger = GameConstants.Trigger.START_OF_TURN_P2_EARLY;
			else if(trigger == GameConstants.Trigger.START_OF_TURN_P2_EARLY)
				trigger = GameConstants.Trigger.START_OF_TURN_P1_EARLY;
			else if(trigger == GameConstants.Trigger.START_OF_TURN_P1_LATE)
				trigger = GameConstants.Trigger.START_OF_TURN_P2_LATE;
			else if(trigger == GameConstants.Trigger.START_OF_TURN_P2_LATE)
				trigger = GameConstants.Trigger.START_OF_TURN_P1_LATE;
			else if(trigger == GameConstants.Trigger.P1_DEPLOYED_UNIT)
				trigger = GameConstants.Trigger.P2_DEPLOYED_UNIT;
			else if(trigger == GameConstants.Trigger.P2_DEPLOYED_UNIT)
				trigger = GameConstants.Trigger.P1_DEPLOYED_UNIT;
			else if(trigger == GameConstants.Trigger.P1_LOST_UNIT)
				trigger = GameConstants.Trigger.P2_LOST_UNIT;
			else if(trigger == GameConstants.Trigger.P2_LOST_UNIT)
				trigger = GameConstants.Trigger.P1_LOST_UNIT;
			else if(trigger == GameConstants.Trigger.P1_DISCARDED)
				trigger = GameConstants.Trigger.P2_DISCARDED;
			else if(trigger == GameConstants.Trigger.P2_DISCARDED)
				trigger = GameConstants.Trigger.P1_DISCARDED;
			else if(trigger == GameConstants.Trigger.P1_USED_ACTION)
				trigger = GameConstants.Trigger.P2_USED_ACTION;
			else if(trigger == GameConstants.Trigger.P2_USED_ACTION)
				trigger = GameConstants.Trigger.P1_USED_ACTION;

			if(nEffect != null)
				nEffect.SwapOwner();
		}

        //determines who we are to affect when targetting
        //if the effect only targets one particular player, then we must ensure that we are targeting null
        //or not targeting certain players (like the opponent)
        public Player.PLAYER_ID? GetTargetPlayer()
        {
            Player.PLAYER_ID? targetPlayer;
            targetPlayer = null;

            //abilities that target along friendly lines
            if(this.targetType == TARGET.ADJACENT_FRIENDLIES ||
               this.targetType == TARGET.ALL_FRIENDLIES ||
               this.targetType == TARGET.PLAYER ||
               this.targetType == TARGET.FRIENDLY_NODE ||
               this.targetType == TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD ||
               this.targetType == TARGET.FRIENDLY_CREATURE ||
               this.targetType == TARGET.SINGLE_ADJACENT_FRIENDLY ||
               this.targetType == TARGET.ALL_CREATURES_IN_PLAYERS_DISCARD ||
               this.targetType == TARGET.ANY_FRIENDLY_CREATURE_NOT_ON_LOCATION ||
               this.targetType == TARGET.FRIENDLY_CREATURE_NO_SELF ||
               this.targetType == TARGET.FRIENDLY_CREATURE_NO_SELF_NO_STRONGHOLD)
            {
                targetPlayer = this.card.Owner;
            }

            //abilities that target along enemy lines
            if(this.targetType == TARGET.ADJACENT_ENEMIES ||
               this.targetType == TARGET.ALL_ENEMIES ||
               this.targetType == TARGET.OPPONENT ||
               this.targetType == TARGET.ENEMY_NODE ||
               this.targetType == TARGET.ENEMY_CREATURE ||
               this.targetType == TARGET.ADJACENT_ENEMY_NODES ||
               this.targetType == TARGET.SINGLE_ADJACENT_ENEMY ||
               this.targetType == TARGET.ADJACENT_NODE_OR_ENEMY_CREATURE)
            {
                targetPlayer = Game.OpponentOfPlayerID(this.card.Owner);
            }

            return targetPlayer;
        }

		public bool RequiresTargeting()
		{
			return this.RequiresTargeting2() != TargetingType.None;
		}

		public bool RequiresTargeting(TARGET target)
		{
			return this.RequiresTargeting2(target) != TargetingType.None;
		}

		public TargetingType RequiresTargeting2()
		{
			return RequiresTargeting2(targetType);
		}

		/// <summary>
		/// Creature and Node mean that Activate must wait for a chosen target. None means the
		/// targets are worked out automatically.
		/// </summary>
		public TargetingType RequiresTargeting2(TARGET target)
		{
			if(target == TARGET.ANY_CREATURE || target == TARGET.FRIENDLY_CREATURE || target == TARGET.ENEMY_CREATURE 
				|| target == TARGET.FRIENDLY_NODE
				|| target == TARGET.SINGLE_ADJACENT_FRIENDLY || target == TARGET.SINGLE_ADJACENT_ENEMY 
				|| target == TARGET.ANY_ADJACENT_UNIT || target == TARGET.ANY_DAMAGED_CREATURE
				|| target == TARGET.ANY_FRIENDLY_CREATURE_NOT_ON_LOCATION || target == TARGET.ADJACENT_UNIT_NEXT_TO_FRIENDLY_UNIT
				|| target == TARGET.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE_OR_LESS
                || target == TARGET.FRIENDLY_CREATURE_NO_SELF
                || target == TARGET.FRIENDLY_CREATURE_NO_SELF_NO_STRONGHOLD)
			{
				return TargetingType.Creature;
			}
			else if(target == TARGET.ENEMY_NODE || target == TARGET.NEUTRAL_NODE || target == TARGET.ANY_NODE
				|| target == TARGET.ANY_ADJACENT_NODE || target == TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD
				|| target == TARGET.ADJACENT_NODE_OR_ENEMY_CREATURE || target == TARGET.ADJACENT_NODE_OR_ANY_CREATURE
				|| target == TARGET.SINGLE_SACRIFICE_ADJACENT_NODE)
			{
				return TargetingType.Node;
			}
			else
			{
				return TargetingType.None;
			}
		}

        public Player.PLAYER_ID? TargetsPlayer()
        {
            // ALL_CREATURES reports the opponent here, even though GetTargetPlayer returns null
            // for it.
            if(this.targetType == TARGET.PLAYER || this.targetType == TARGET.ALL_FRIENDLIES)
                return this.card.Owner;
            else if(this.targetType == TARGET.OPPONENT || this.targetType == TARGET.ENEMIES_NOT_ON_A_LOCATION
                   || this.targetType == TARGET.ALL_ENEMIES || this.targetType == TARGET.ALL_CREATURES)
                return Game.OpponentOfPlayerID(this.card.Owner);
            else
                return null;
        }

		public void TriggerExplosion()
		{
			if(AIExtensions.OkToFireEvents())
			{
				if(Explosion != null)
					Explosion(this.card as Creature);
			}
		}

        /// <summary>
        /// A clone is never marked AI_COPY, since it goes through the two-argument constructor with
        /// false.
        /// </summary>
        public virtual object Clone()
        {
            return new Ability(this);
        }

		/// <summary>
		/// Unlike the other raisers here, this ignores AI_COPY and OkToFireEvents.
		/// </summary>
		public void NotifyAbilityActivated(Card card)
		{
			if(AbilityActivated != null)
				AbilityActivated(card, card.Owner);
		}
	}

}
