using System;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using UnityEngine;

namespace GarbeRio.GameEngine
{
    // PlayController acts as a controller for game actions. Any event
    // that can affect the current state of the game should have
    // corresponding functions in PlayController.
    // No valid game sequence contain methods that directly modify game state,
    // thus PlayController used as the point that coordinates such actions.
    // Public? method naming convention: [playerID if required][action][subject if required]
    public class PlayController
    {
        public Game game;

        public bool AI_COPY;
        // private
        static PlayController instance = null;

        public PlayController(Game aGame)
        {
            game = aGame;
            // Every controller built from a Game becomes the singleton, so the last one
            // constructed wins. The isAI and copy constructors never touch it.
            instance = this;
        }
        public PlayController(bool isAI)
        {
            // This constructor leaves game null, so any action here dereferences null until game
            // is assigned.
            this.AI_COPY = isAI;
        }
        public PlayController(PlayController c)
        {
            this.game = c.game;
            this.FightStartingEvent = c.FightStartingEvent;
            this.FightOverEvent = c.FightOverEvent;
            this.PlayerDeployedCreatureToNodeEvent = c.PlayerDeployedCreatureToNodeEvent;
            this.PlayerForfeitEvent = c.PlayerForfeitEvent;
            this.CreatureDeployed = c.CreatureDeployed;
        }

        // Global play controller events. UI and other components subscribe to and
        // fire off these events.
        public event Action FightStartingEvent = delegate { };
        /// <summary>
        /// Each event starts with an empty handler, so Invoke never hits a null delegate even with
        /// no subscribers.
        /// </summary>
        public event Action FightOverEvent = delegate { };
        public event Action<Player.PLAYER_ID, Card> CreatureDeployed = delegate { };
        public event Action<Player.PLAYER_ID, Node> PlayerDeployedCreatureToNodeEvent = delegate { };
        public event Action<Player.PLAYER_ID> PlayerForfeitEvent = delegate { };

        public static bool InstanceExists()
        {
            // Stays true from the first Game-based construction until Release is called.
            return instance != null ? true : false;
        }
        // Instance
        public static PlayController Instance
        {
            get
            {
                return instance;
            }
        }

        // Releases the singleton instance (a new PC will have to be created to be able to use this)
        public static void Release()
        {
            instance = null;
        }

        public static PlayController LocalInstance
        {
            get
            {
                if (instance == null)
                {
                    throw new InvalidOperationException("PlayController instance not created.");
                }

                // Each read returns a new controller that shares the singleton's game and copies
                // its event handlers as they stand at that moment. Handlers added to the copy
                // later never reach the singleton, and the reverse holds too. The copy leaves
                // AI_COPY false and does not replace the static instance.
                return new PlayController(instance);
            }
        }

        // This function represents the starting point for all plays made to the game.
        // Depending on what card it is, it attempts to either move or deploy it
        // or casts it  and enact it's effects.
        public bool PlayCard(Player.PLAYER_ID playerID, Card card, Node toNode, out bool deployed)
        {
            deployed = false;

            // Only a card owner (while it's his turn) can instigate plays on that card
            if (card.Owner != playerID || playerID != game.PlayerIDWithTurn)
            {
                return false;
            }

            // If the card is a creature
            if (card is Creature)
            {
                Creature critter = (Creature)card;

                // Move
                if (critter.HostNode != null)
                {
                    // The quest trigger fires only for a move that was made.
                    if (!MoveCreature(playerID, critter, toNode))
                        return false;
                    QuestManager.Instance.Trigger(QuestManager.Triggers.CREATURE_MOVED,
                                                    new object[]{ playerID,
                                                                    card,
                                                                    toNode });
                    return true;
                }
                // Deploy
                else
                {
                    // deployed is set to true before the attempt, so it is true even when
                    // DeployCreature returns false.
                    deployed = true;
                    if (!DeployCreature(playerID, critter, toNode))
                        return false;
                    QuestManager.Instance.Trigger(QuestManager.Triggers.CREATURE_DEPLOYED,
                                                    new object[]{ playerID,
                                                                    card,
                                                                    toNode });
                    return true;
                }
            }
            // If it is a spell
            else if (card is Spell)
            {
                return ActivateAbility(playerID, card);
            }

            // Any card that is neither a creature nor a spell returns true without doing
            // anything.
            return true;
        }

        // Deploys a creature to a specified node. Can return false if:
        // - it is not the player's turn
        // - the creature  does not have enough resources to be deployed
        // - the node is not empty (i.e. a card is present)
        public virtual bool DeployCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
        {
            if(critter.Owner != playerID || playerID != game.PlayerIDWithTurn)
            {
                return RW(false);
            }

            Customization.DEPLOYABLE_REASON reason;
            bool ableToDeploy = Customization.CanDeployToNode(playerID, critter, toNode, out reason);
            if(!ableToDeploy)
            {
                return RW(false);
            }

            // The same call is made twice, first with the flag true and then with false. Only the
            // second result decides whether the card actually leaves the hand and the counters
            // below change.
            ableToDeploy = Customization.PlayerDeploysCreature(game, playerID, critter, toNode, true, reason);
            if(!ableToDeploy)
            {
                return RW(false);
            }

            bool wasActuallyDeployed = Customization.PlayerDeploysCreature(game, playerID, critter, toNode, false, reason);
            Debug.Log ("Deploying creature: " + wasActuallyDeployed);
            if(wasActuallyDeployed)
            {
                // The card leaves the hand only after a deployment that really happened, so a
                // refused deploy keeps it in hand.
                game.PlayerWithID(playerID).RemoveCardFromHand(critter);

                // Departure of a blazing dragon is special.
                if((critter.deployment == Creature.DEPLOYMENT_STYLE.BLAZING_DRAGON) && toNode.Card != null)
                {
                    // Remove the critter.
                    Creature sacrifice = toNode.Card;
                    // The displaced unit goes back to its original owner's deck, not to whoever
                    // controls it now. A redraw for that owner follows, with normalDraw set to
                    // false.
                    Player player = sacrifice.Game.PlayerWithID(sacrifice.OriginalOwner);
                    sacrifice.Removed();

                    // Add him, revert and redraw him.
                    player.AddCardToDeck(new Deck.CardInfo(sacrifice.CardClass, sacrifice.CardID));
                    sacrifice.Game.PlayController.DrawCards(sacrifice.OriginalOwner, 1, false, false);

                }

                // Actually, the next units are not just Buildings or Devices only; but since next units are only used for such
                // cards, then I am going to relax the check here for time being.
                Player player2 = game.PlayerWithID(playerID);
                PlayerStats stats = player2.PlayerStats;
                if(stats.nextCardFree != null)
                {
                    stats.nextCardFree = -1;
                    if(stats.nextCardFree != null && stats.nextCardFree <= 0)
                    {
                        stats.nextCardFree = null;
                    }
                }

                // Eliminate the next free unit if we used it.
                // HACK (ELIM): this kinda works with the Orb additional units, though.
                if(stats.deployUnitsForFree != null && (reason == Customization.DEPLOYABLE_REASON.DEPLOYMENT_EFFECT)) {
                    // These free deployments are used up only when the deploy was granted by
                    // DEPLOYMENT_EFFECT. With 2 pending, two such deploys go 2, then 1, then 0,
                    // and 0 clears the count to null, meaning none pending.
                    stats.deployUnitsForFree -= 1;
                    if(stats.deployUnitsForFree != null && stats.deployUnitsForFree <= 0) {
                        stats.deployUnitsForFree = null;
                    }
                }

                if(stats.nonOptionalDeployment != null) {
                    // Unlike the free-unit count, this one drops on every successful deployment
                    // whatever the reason, and is cleared to null at zero.
                    stats.nonOptionalDeployment -= 1;
                    if( stats.nonOptionalDeployment != null && stats.nonOptionalDeployment <= 0) {
                        stats.nonOptionalDeployment = null;
                    }
                }

                // Check deploy adjacency.
                if(critter.IsDevice)
                {
                    // Eliminate the rules if we should.
                    if(stats.deployDeviceAdjacentBuildingContractor != null) {
                        // Is there any building here?
                        if(game.Grid.AdjacentNodesTo(toNode).Exists(delegate (Node x) {
                                if(x.Card != null && Card.AreSameClass(x.Card.CardClass, 193)) {
                                        return true;
                                }
                                return false;
                            })) {
                            stats.deployDeviceAdjacentBuildingContractor = -1;
                            if(stats.deployDeviceAdjacentBuildingContractor != null && stats.deployDeviceAdjacentBuildingContractor <= 0) {
                                stats.deployDeviceAdjacentBuildingContractor = null;
                            }
                        }
                    }

                }

                // Hand removal and counter updates happen before this call, so the deploy triggers
                // and events fired inside it see the final hand and stats.
                return DeployCreature(critter, toNode, playerID, reason);
            }

            return RW(false);
        }

        // Same as the other Deploy, except pure and stripped down deployment control. Can't
        // fail, so long as the code following the sig got to this point.
        public virtual bool DeployCreature(Creature critter, Node toNode, Player.PLAYER_ID playerID, Customization.DEPLOYABLE_REASON reason = Customization.DEPLOYABLE_REASON.NONE)
        {

            // This is set before any trigger fires so that deploy reactions can see it.
            // MoveCreature clears it again after a completed move.
            critter.WasDeployed = true;
            critter.HostNode = toNode;

            Customization.CreatureDeployedToNode(critter, toNode);
            critter.Trigger(GameConstants.Trigger.DEPLOYED);

            if (AIExtensions.OkToFireEvents())
                PlayerDeployedCreatureToNodeEvent.Invoke(playerID, toNode);

            game.PreviousUnitDeployed = critter;

            // Now relay that the player has done something.
            GameConstants.Trigger relay = (playerID == Player.PLAYER_ID.P1 ? GameConstants.Trigger.P1_DEPLOYED_UNIT : GameConstants.Trigger.P2_DEPLOYED_UNIT);
            game.Grid.RelayTriggerToAllCards(relay);

            // Only set exhausted if there is no other means to deploy.
            if( ((reason & Customization.DEPLOYABLE_REASON.DEPLOYMENT_STYLE) != Customization.DEPLOYABLE_REASON.DEPLOYMENT_STYLE) &&
                ((reason & Customization.DEPLOYABLE_REASON.DEPLOYMENT_POINT) != Customization.DEPLOYABLE_REASON.DEPLOYMENT_POINT) ) {
                // Devices don't get 'exhausted' upon deployment.
                if(critter.deployment != Creature.DEPLOYMENT_STYLE.DEVICE) {
                    Customization.ExhaustCreature(critter);
                }

            }
            else
            {
                // Blazing dragon is exempt from deployment point restriction.
                if(critter.deployment == Creature.DEPLOYMENT_STYLE.BLAZING_DRAGON) {
                    // When either bit is present, only the BLAZING_DRAGON style is still
                    // exhausted.
                    Customization.ExhaustCreature(critter);
                }
            }

            Debug.Log("About to call CreatureDeployed");
            // Unlike PlayerDeployedCreatureToNodeEvent, this event is raised without the
            // OkToFireEvents gate.
            CreatureDeployed( playerID, critter );

            // Exhaust creature with 0 MP.
            if (critter != null) {
                // A non-device left with 0 movement points after deployment gets the text of card
                // 4 added to its persistent effects. The buff status is then refreshed so the
                // display matches.
                if (critter.GetActiveStats().movementPoints == 0 && !critter.IsDevice) {
                    critter.UpdateChains();                     // Just to make sure...
                    critter.persistentEffectList.Add(CardManager.GetCopyOfCard(4).GetCardText());   // Add in slow
                    critter.FireUpdateBuffStatus();     // Make sure the visual looks right.
                }
            }

            return RW(true);
        }

        // Moves unit from the current grid node to another. Only succeeds if:
        // - it is the player's turn and the creature is owned by the player
        // - there is a continuous path between the two nodes (for now distance == 1?)
        public virtual bool MoveCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
        {
            // Make sure we're allowed to move in.
            if(!Customization.CanEnterNode(critter, toNode)) {
                return RW(false);
            }

            if(critter.Owner != playerID || playerID != game.PlayerIDWithTurn)
            {
                return RW(false);
            }

            // Defenders get a free 'first shot'. Fire off an ATK event.
            Creature defender = toNode.Card;

            // Can't attack your own men.
            if(defender != null &&defender.Owner == playerID)
            {
                return RW(false);
            }

            // Apply MP cost for inertia well.
            foreach(NodeEffect nodeEffect in critter.HostNode.DynNodeEffects) {
                // Only the first matching effect on the current node is charged, because of the
                // break below. A null resources value skips the check, but the charge is still
                // applied.
                if(nodeEffect.nodeEffectID == NodeEffect.inertiaWellEffect) {
                    int? playerResources = game.PlayerWithID(playerID).PlayerStats.resources;
                    // The charge is 2 resources. With 1 the move is refused, and with 2 the player
                    // is left with 0.
                    if((playerResources != null) && (playerResources < 2)) {
                        return RW(false); // we can't move.
                    }

                    PlayerEffect playerEffect = new PlayerEffect();
                    playerEffect.pEffect = new PlayerStats();
                    playerEffect.type = PlayerEffect.TYPE.ADDITIVE;
                    playerEffect.pEffect.resources = -2;
                    game.PlayerWithID(playerID).ApplyPlayerEffect(playerEffect, critter);
                    break;
                }
            }

            if(defender != null)
            {
                critter.previousAttackedUnit = defender;
                defender.previousAttackedUnit = critter;
                critter.Trigger(GameConstants.Trigger.ATTACKS);
                defender.Trigger(GameConstants.Trigger.ATTACKED);

                critter.CheckData();
                defender.CheckData();

                // The ATTACKS and ATTACKED triggers and CheckData can destroy or remove either
                // unit. The fight runs only if both are still on the board. Otherwise control
                // falls through to the movement step below.
                if(! critter.IsDestroyed &&
                   ! defender.IsDestroyed &&
                    critter.HostNode != null &&
                    defender.HostNode != null) {
                        FireFightStartingEvent();

                        Customization.FightEventHelper defenderDamage;
                        Customization.FightEventHelper attackerDamage;
                        // ResolveFight takes the defender first and the attacker second. Each
                        // helper's Total says whether that side dealt damage.
                        Customization.FIGHT_RESULT result = Customization.ResolveFight(defender, critter, out defenderDamage, out attackerDamage);

                        // Let is do its thang.
                        critter.Trigger(GameConstants.Trigger.AFTER_FIGHT);
                        defender.Trigger(GameConstants.Trigger.AFTER_FIGHT);

                        if(defenderDamage.Total > 0) {
                            defender.Trigger(GameConstants.Trigger.DAMAGED_ENEMY);
                        }
                        if(attackerDamage.Total > 0) {
                            critter.Trigger(GameConstants.Trigger.DAMAGED_ENEMY);
                        }

                        // When the attacker wins, control does not return here. It reaches the
                        // movement step, so the attacker enters the node if the defender is gone,
                        // or gets CreatureMovedToNodeEffect if the defender is still there.
                        if(result == Customization.FIGHT_RESULT.ATTACKER_WINS) {
                            critter.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                            critter.Trigger(GameConstants.Trigger.FIGHT_OVER);
                            defender.CheckData();
                            critter.CheckData();
                        }
                        else if(result == Customization.FIGHT_RESULT.NOT_OVER) {
                            critter.Trigger(GameConstants.Trigger.FIGHT_OVER);
                            defender.Trigger(GameConstants.Trigger.FIGHT_OVER);
                            Customization.CreatureFinishedAttack(critter);
                            critter.CheckData();
                            defender.CheckData();
                            return RW(true);
                        }
                        else if(result == Customization.FIGHT_RESULT.DEFENDER_WINS) {
                            defender.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                            defender.Trigger(GameConstants.Trigger.FIGHT_OVER);
                            critter.CheckData();
                            defender.CheckData();
                            return RW(true);
                        }
                        else {
                            critter.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                            defender.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                            critter.CheckData();
                            defender.CheckData();
                            return RW(true);
                        }
                }
            }
            else
            {
                critter.CheckData();
            }

            // Spawning due to how you arrive at the node.
            if(toNode.Card == null) {
                // The old node is flagged and its stats are recomputed only after HostNode has
                // changed, so the recomputation no longer counts the departed creature.
                critter.HostNode.NeedsUpdate = true;
                Node tmpNode = critter.HostNode;
                critter.HostNode = toNode;
                tmpNode.GetActiveStats();
                Customization.CreatureMovedToNode(game, critter, toNode);
                critter.Trigger(GameConstants.Trigger.MOVED);
            }
            else
            {
                Customization.CreatureMovedToNodeEffect(critter, toNode);
            }
            // This is raised after every completed move, including moves where no fight took
            // place.
            FireFightOverEvent();
            critter.WasDeployed = false;
            return RW(true);
        }

        // Triggered when a player decides to end his turn early
        // or time runs out for him. Returns false if trying to call
        // EndTurn on someone else's turn.
        public virtual bool EndTurn(Player.PLAYER_ID playerID, bool timedOut = false)
        {
            // If not your turn..
            if(game.PlayerIDWithTurn != playerID)
            {
                return RW(false);
            }

            // END_TURN is relayed while the turn still belongs to this player, before the per-turn
            // allowances are cleared and the turn changes.
            game.Grid.RelayTriggerToAllCards(GameConstants.Trigger.END_TURN);

            // HACK: for Wall.
            Player player = game.PlayerWithID(playerID);
            PlayerStats stats = player.PlayerStats;
            // Unused per-turn deployment allowances are dropped at the end of the turn and do not
            // carry over.
            stats.deployUnitsForFree = null;
            stats.nonOptionalDeployment = null;
            stats.nextCardFree = null;
            if(stats.deployAdjacentFriendlies != null && stats.deployAdjacentFriendlies > -1) {
                stats.deployAdjacentFriendlies = -1;
            }
            // Yet another HACK: deployDeviceAdjacentBuildingContractor
            if(stats.deployDeviceAdjacentBuildingContractor != null && stats.deployDeviceAdjacentBuildingContractor > -1) {
                stats.deployDeviceAdjacentBuildingContractor = -1;
                    if(stats.deployDeviceAdjacentBuildingContractor != null && stats.deployDeviceAdjacentBuildingContractor < 0) {
                        stats.deployDeviceAdjacentBuildingContractor = null;
                    }
            }

            game.ChangeTurn();

            return RW(true);
        }

        // Causes one of the players to forfeit the game (since the game has no draws).
        // Should only be fired by the actual player that initiates the forfeit command.
        public virtual void Forfeit(Player.PLAYER_ID player)
        {
            if (AIExtensions.OkToFireEvents())
                PlayerForfeitEvent.Invoke(player);

            // The opponent is declared the winner. The turn is not checked, so a forfeit works at
            // any time.
            game.GameOver(Game.OpponentOfPlayerID(player), Game.VictoryType.Forfeit);
        }

        // Activates a player's card ability (only possible during their turn).
        public virtual bool ActivateAbility(Player.PLAYER_ID playerID, Card card)
        {
            if(card.Owner != playerID || playerID != game.PlayerIDWithTurn)
            {
                return RW(false);
            }

            // Here preparation runs before the CanActivateAbility check. The targeted variants
            // below prepare only after the target has been validated.
            if(!card.PrepareForAbilityActivation())
            {
                return RW(false);
            }

            bool canActivate = Customization.CanActivateAbility(game, playerID, card, false);
            if(!canActivate)
            {
                return RW(false);
            }

            return RW(card.Ability.Activate());
        }

        // Activates a player's card ability (only possible during their turn) with a target.
        public virtual bool ActivateAbilityWithTargetNode(Player.PLAYER_ID playerID, Card card, Node target)
        {
            if(card.Owner != playerID || playerID != game.PlayerIDWithTurn)
            {
                return RW(false);
            }

            bool canActivate = Customization.CanActivateAbility(game, playerID, card, false);
            if(!canActivate)
            {
                return RW(false);
            }

            canActivate = Customization.ValidateAbilityTarget(game, playerID, card, target);
            if(!canActivate)
            {
                return RW(false);
            }

            List<Node> nodes = new List<Node>();
            nodes.Add(target);

            // Preparation comes last, so a refused target never reaches
            // PrepareForAbilityActivation.
            if(!card.PrepareForAbilityActivation())
            {
                return RW(false);
            }

            return RW(card.Ability.ActivateNodeAbility(nodes));
        }

        // Activates a player's card ability (only possible during their turn) with a target.
        public virtual bool ActivateAbilityWithTargetCreature(Player.PLAYER_ID playerID, Card card, Creature target)
        {
            if(card.Owner != playerID || playerID != game.PlayerIDWithTurn)
            {
                return RW(false);
            }

            bool canActivate = Customization.CanActivateAbility(game, playerID, card, false);
            if(!canActivate)
            {
                return RW(false);
            }

            canActivate = Customization.ValidateAbilityTarget(game, playerID, card, target);
            if(!canActivate)
            {
                return RW(false);
            }

            List<Creature> creatures = new List<Creature>();
            creatures.Add(target);

            if(!card.PrepareForAbilityActivation())
            {
                return RW(false);
            }

            return RW(card.Ability.ActivateCreatureAbility(creatures));
        }

        // Draws cards from deck to hand.
        public virtual bool DrawCards(Player.PLAYER_ID playerID, int howMany, bool abilityRelated = false, bool normalDraw = true)
        {
            // A howMany of zero or less draws nothing. The result is always true, whatever the
            // deck held.
            for(int i = 0; i < howMany; i++)
            {
                game.PlayerWithID(playerID).MoveCardFromDeckToHand(normalDraw);
            }

            return true;
        }

        // Draws cards from graveyard to hand.
        public virtual bool DrawCardsFromGraveyard(Player.PLAYER_ID playerID, int howMany)
        {
            for(int i = 0; i < howMany; i++)
            {
                game.PlayerWithID(playerID).MoveCardFromGraveyardToHand();
            }

            return true;
        }

        // Discards selected cards from hand.
        public virtual bool DiscardCards(Player.PLAYER_ID playerID, int howMany)
        {
            // The count is passed through as is, and the choice of cards is left to the player
            // object.
            game.PlayerWithID(playerID).DiscardFromHand(howMany);
            return true;
        }

        // Discards cards from deck and puts them in graveyard.
        public virtual bool DiscardFromDeck(Player.PLAYER_ID playerID, int howMany)
        {
            for(int i = 0; i < howMany; i++)
            {
                game.PlayerWithID(playerID).MoveCardFromDeckToGraveyard();
            }

            return true;
        }

        // Removes cards from graveyard.
        public virtual bool RemoveCardsFromGraveyard(Player.PLAYER_ID playerID, int howMany)
        {
            for(int i = 0; i < howMany; i++)
            {
                game.PlayerWithID(playerID).RemoveCardFromGraveyard();
            }

            return true;
        }

        // Moves cards from graveyard to deck.
        public virtual bool MoveCardsFromGraveyardToDeck(Player.PLAYER_ID playerID, int howMany)
        {
            for(int i = 0; i < howMany; i++)
            {
                game.PlayerWithID(playerID).MoveCardFromGraveyardToDeck();
            }

            return true;
        }

        // Moves cards from graveyard to deck and shuffles it.
        public virtual bool ShuffleCardsFromGraveyardToDeck(Player.PLAYER_ID playerID, int howMany)
        {
            for(int i = 0; i < howMany; i++)
            {
                game.PlayerWithID(playerID).MoveCardFromGraveyardToDeckShuffle();
            }

            return true;
        }

        // Reports a successful move before passing the result on.
        public bool RW(bool returnValue) {
			if(returnValue) {
				Customization.PlayerMadeMove(game);
			}
			return returnValue;
		}

        public void FireFightStartingEvent()
        {
            // Fight events reach subscribers only when OkToFireEvents allows it.
            if (AIExtensions.OkToFireEvents())
                FightStartingEvent.Invoke();
        }

        public void FireFightOverEvent()
        {
            if (AIExtensions.OkToFireEvents())
                FightOverEvent.Invoke();
        }
    }
}
