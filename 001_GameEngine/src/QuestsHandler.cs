/*
 * Holds the quest-progress checks for the game: each public method reads one game event and
 * returns an int progress value, where 0 means the event does not count. Every method takes the
 * same three inputs: the trigger being fired, the quest's own QuestVariables object, and an
 * untyped data array. Arguments are pulled out of that array by type with Array.Find, so their
 * order does not matter, but where two values share a type the first match and the last match are
 * read as different roles. Multi-step quests keep state in QuestVariables between calls; the usual
 * sequence is BEFORE_ABILITY_USED to record an ability, CREATURE_DESTROYED to count kills, then
 * AFTER_ABILITY_USED to report the count, with END_TURN or GAME_OVER clearing state. The handler
 * is reached as a lazily created singleton component.
 */
using UnityEngine;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using GarbeRio.Extraordinaries.Server;
using static GarbeRio.GameEngine.Customization;
using System;

public class QuestsHandler : MonoBehaviour
{
	/// <summary>
	/// Cached component behind Instance; filled on first access and reused afterwards.
	/// </summary>
	static QuestsHandler _instance;
	public static QuestsHandler Instance
	{
		get{
			// Unity overloads == for components, so a destroyed handler also compares equal to
			// null and gets replaced on the next access.
			if(_instance == null)
			{
				// Needs an active GameObject named _QuestManager in the scene, because
				// GameObject.Find returns null when none exists and the AddComponent call would
				// then fail.
				_instance = GameObject.Find("_QuestManager").AddComponent<QuestsHandler>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Return 1 when the trigger is activated properly
	/// </summary>
	public int PlayMatch(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		 
		// Array.Find returns null when no element matches, and unboxing null into a value type
		// such as Game.VictoryType or bool throws NullReferenceException, so callers must pass a
		// Game.VictoryType and a bool in data.
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		Game.VictoryType victoryType = (Game.VictoryType)Array.Find(data, x => x is Game.VictoryType);
		// The first bool in data is taken; any later bool is ignored.
		bool isLocalPlayerMatch = (bool)Array.Find(data, x => x is bool);
		
		//true if player won or lost a match, makes sure forfeits don't count
		//make sure is single player game and not winning a spawn match
		if(victoryType == Game.VictoryType.Forfeit || !SinglePlayerGame.gameStarted || (!isLocalPlayerMatch && !isLocalPlayerMatch && victoryType == Game.VictoryType.Forfeit)){
			// A forfeit, or any match while SinglePlayerGame.gameStarted is false, yields 0; every
			// other finish, won or lost, yields 1.
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatch(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		// Taken as the win flag for the local player: the first bool found in data.
		bool won = (bool)Array.Find(data, x => x is bool);
		
		//check if player on winning team and make sure winning a spawn match and not light match
		if (!won || !SinglePlayerGame.gameStarted) {
			// A loss, or a win outside a running single-player game, gives 0.
			return 0;
		} else {
			return 1;
        }
	}
	
	public int PlayOnlineMatch(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// Game is read from data rather than Game.Instance, so the match type checked below is
		// that of the game object the caller passed.
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		Game.VictoryType victoryType = (Game.VictoryType)Array.Find(data, x => x is Game.VictoryType);
		bool isLocalPlayerMatch = (bool)Array.Find(data, x => x is bool);
		
		//true if player won or lost a match, makes sure forfeits don't count and remote or landraider match
		if(matchGame.Type != Game.GameType.REMOTE && (matchGame.Type != Game.GameType.LOCAL_AI || SinglePlayerGame.gameStarted) || 
		  (!isLocalPlayerMatch && (isLocalPlayerMatch || victoryType == Game.VictoryType.Forfeit))){
			// Reached unless the match is REMOTE, or LOCAL_AI while no single-player game is
			// running; the second clause reduces to a forfeit on a match that is not the local
			// player's. Example: a REMOTE match with isLocalPlayerMatch true ending in Forfeit
			// returns 1, but the same with isLocalPlayerMatch false returns 0.
			return 0;
		}else{
			return 1;
		}
	}

	public int WinOnlineMatch(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		//check if player on winning team and make sure winning a spawn match and not landraider match
		if (!won || (matchGame.Type != Game.GameType.REMOTE && (matchGame.Type != Game.GameType.LOCAL_AI || SinglePlayerGame.gameStarted))) {
			// Uses the same match-type filter as PlayOnlineMatch (REMOTE, or LOCAL_AI with
			// gameStarted false) but has no forfeit check, so a win by forfeit counts.
			return 0;
		} else {
			return 1;
		}
	}

	public int ModifyDeck(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// Every call counts as one step, whatever the trigger or data.
		return 1;
	}

	public int UseHeroAbility(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// The Ability is read before the trigger is checked, so every trigger passed here needs an
		// Ability in data or ability ends up null and ability.card throws on BEFORE_ABILITY_USED.
		Ability ability = (Ability)Array.Find(data, x => x is Ability);
		
		if(trigger == QuestManager.Triggers.BEFORE_ABILITY_USED)
		{
			// Only the first local hero ability is recorded; while variables.ability is set, other
			// abilities starting are ignored until the recorded one finishes.
			if(ability.card is Hero && ability.card.Owner == Game.Instance.LocalPlayerID && variables.ability == null)
			{
				variables.ability = ability;
			}
		}
		else if(trigger == QuestManager.Triggers.AFTER_ABILITY_USED)
		{
			// Compared with ==, so only the same Ability recorded on BEFORE_ABILITY_USED completes
			// the step; a different ability finishing returns 0 and leaves the recording in place.
			if(variables.ability == ability)
			{
				// Clearing the slot lets the next hero ability be recorded.
				variables.ability = null;
				return 1;
			}
		}
			
		return 0;
	}
	
	public int DeployUnit(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// The owner is passed as a boxed Player.PLAYER_ID; a missing one makes the unboxing throw.
		Player.PLAYER_ID ownerID = (Player.PLAYER_ID)Array.Find(data, x => x is Player.PLAYER_ID);
		Node target = (Node)Array.Find(data, x => x is Node);
		// The node type comes from the persistent stats, not the active stats that the control
		// checks further down use.
		NodeStats nodeStats = target.GetPersistentStats();
		
		//true if player deployed a unit on a deploy node
		if(ownerID == Game.Instance.LocalPlayerID && nodeStats.type == NodeStats.NODE_TYPE.DEPLOY){
			return 1;
		}else{
			return 0;
		}
	}
	
	public int GainLevel(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// The first boxed int in data is returned unchanged as progress; a boxed enum does not
		// match "is int", so enum arguments cannot be picked up here.
		int levelGained = (int)Array.Find(data, x => x is int);
		
		return levelGained;
	}
	
	public int TopAny(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// Unlike the tier-gated TopSilver and TopGold, this has no leaderboard check, so every
		// call returns a projected rank.
		InitPlayerData playerData = (InitPlayerData)Array.Find(data, x => x is InitPlayerData);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won){
			// A loss adds rankChangeIfLost to rank and a win adds rankChangeIfWon, as in the
			// tier-limited variants below.
			return playerData.rank + playerData.rankChangeIfLost;
		}else{
			return playerData.rank + playerData.rankChangeIfWon;
		}
	}
	
	public int TopBronze(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// Same projection as TopAny with no tier gate, so both return identical values for
		// identical data.
		InitPlayerData playerData = (InitPlayerData)Array.Find(data, x => x is InitPlayerData);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won){
			return playerData.rank + playerData.rankChangeIfLost;
		}else{
			return playerData.rank + playerData.rankChangeIfWon;
		}
	}
	
	public int TopSilver(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		InitPlayerData playerData = (InitPlayerData)Array.Find(data, x => x is InitPlayerData);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		// Players with LeaderboardRank.None get 0; any other tier gets the projected rank.
		// Example: rank 12 with rankChangeIfLost 2 after a loss returns 14.
		if (MainSupport.UserLeaderboardRank == LeaderboardRank.None) {
			return 0;
		} else {
			if (!won) {
				return playerData.rank + playerData.rankChangeIfLost;
			} else {
				return playerData.rank + playerData.rankChangeIfWon;
			}
		
        }
	}
	
	public int TopGold(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		InitPlayerData playerData = (InitPlayerData)Array.Find(data, x => x is InitPlayerData);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		// Only the Cabalist tier is scored; every other tier, None included, returns 0.
		if (MainSupport.UserLeaderboardRank != LeaderboardRank.Cabalist) {
			return 0;
		} else if(!won){
			return playerData.rank + playerData.rankChangeIfLost;
		}else{
			return playerData.rank + playerData.rankChangeIfWon;
		}
	}

	public int WinHigherLevelPlayer(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// The first InitPlayerData is taken as the local player and the last as the opponent; if
		// data holds just one, both names refer to the same object and a win scores only when its
		// level equals SP_MAX_LEVEL.
		InitPlayerData localData = (InitPlayerData)Array.Find(data, x => x is InitPlayerData);
		InitPlayerData otherData = (InitPlayerData)Array.FindLast(data, x => x is InitPlayerData);
		
		bool won = (bool)Array.Find(data, x => x is bool);	
		//check local player won.  if opponent is level 150 then also give quest
		if(!won || (localData.level >= otherData.level && (localData.level != SPConfig.SP_MAX_LEVEL || otherData.level != SPConfig.SP_MAX_LEVEL))){
			// Traced: a win scores 1 when the local level is below the opponent's, or when both
			// are at SP_MAX_LEVEL. Local 10 vs 12 gives 1; 12 vs 12 below the cap gives 0; both at
			// the cap gives 1.
			return 0;
		}else{
			return 1;
		}
	}
	
	public int RaiseRank(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		InitPlayerData playerData = (InitPlayerData)Array.Find(data, x => x is InitPlayerData);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won){
			return 0;
		}else{
			// The sign of rankChangeIfWon is flipped before it is returned, so a rankChangeIfWon
			// of -3 reports 3 steps of progress.
			return -1 * playerData.rankChangeIfWon;
		}
	}
	
	public int GainRating(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		InitPlayerData playerData = (InitPlayerData)Array.Find(data, x => x is InitPlayerData);
		bool won = (bool)Array.Find(data, x => x is bool);

		if(!won){
			return 0;
		}else{
			// Only a win scores, reporting the rating gain directly; a loss returns 0 even if the
			// rating moved.
			return playerData.ratingChangeIfWon;
		}
	}
	
	public int ControlAllResource(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// AI_COPY nodes are filtered out so only the real board is checked; both resource node
		// types count toward the set.
		List<Node> nList = Game.Instance.Grid.GetAllNodesWithCondition(x => (x.GetActiveStats().type == NodeStats.NODE_TYPE.RESOURCE_1 || x.GetActiveStats().type== NodeStats.NODE_TYPE.RESOURCE_2) && !x.AI_COPY);
	
		foreach(Node node in nList){
			// controlledBy is nullable; an uncontrolled node holds null, which never equals the
			// int player id, so one neutral node fails the check.
			if((int?)node.GetActiveStats().controlledBy != (int)Game.Instance.LocalPlayerID)
			{
				return 0;
			}
		}
		
		// Without this, a board with no resource nodes would pass the loop and count as full
		// control.
		if(nList.Count <= 0){
			return 0;
		}else{
			return 1;
		}
	}
	
	public int ControlAllDeployment(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// Same pattern as ControlAllResource, limited to DEPLOY nodes.
		List<Node> nList = Game.Instance.Grid.GetAllNodesWithCondition(x => (x.GetActiveStats().type == NodeStats.NODE_TYPE.DEPLOY && !x.AI_COPY));
	
		foreach(Node node in nList){
			if((int?)node.GetActiveStats().controlledBy != (int)Game.Instance.LocalPlayerID)
			{
				return 0;
			}
		}
		
		// An empty list returns 0 so a map without deployment nodes cannot complete the quest.
		if(nList.Count <= 0){
			return 0;
		}else{
			return 1;
		}
	}

	
	public int ControlAllNodes(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// Nodes marked outOfGame and STRONGHOLD nodes are excluded, so strongholds never block
		// full control.
		List<Node> nList = Game.Instance.Grid.GetAllNodesWithCondition(x => x.GetActiveStats().outOfGame == false && x.GetActiveStats().type != NodeStats.NODE_TYPE.STRONGHOLD && !x.AI_COPY);
		
		foreach(Node node in nList){
			if((int?)node.GetActiveStats().controlledBy != (int)Game.Instance.LocalPlayerID)
			{
				return 0;
			}
		}
		
		// There is no empty-list check here, so when the filter matches no node this returns 1.
		return 1;
	}
	
	public int KillAgainstFastAttack(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// Attacker and defender are both Creatures, told apart only by position: the first
		// Creature in data is the attacker and the last the defender, so callers must keep that
		// order.
		Creature attacker = (Creature)Array.Find(data, x => x is Creature);
		Creature defender = (Creature)Array.FindLast(data, x => x is Creature);
		FIGHT_RESULT result = (FIGHT_RESULT)Array.Find(data, x => x is FIGHT_RESULT);
		
		// Scores 1 when the local side wins while lacking the acts-first flag the opponent has: as
		// attacker without actsFirstWhenAttacking against a defender with actsFirstWhenDefending,
		// or the mirror case as defender. A TIE never counts.
		CreatureStats attackerStats = attacker.GetActiveStats();
		CreatureStats defenderStats = defender.GetActiveStats();
		
		//check if local player attacks and if local player won the attack
		if((
			  attacker.Owner == Game.Instance.LocalPlayerID && attackerStats.actsFirstWhenAttacking == false && defenderStats.actsFirstWhenDefending == true && result == FIGHT_RESULT.ATTACKER_WINS
			  )
			||
			(
			 defender.Owner == Game.Instance.LocalPlayerID && defenderStats.actsFirstWhenDefending == false && attackerStats.actsFirstWhenAttacking == true && result == FIGHT_RESULT.DEFENDER_WINS
			)
		){
			return 1;
		}else{
			return 0;
		}
	}
	
	public int KillWithSlowAttack(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Creature attacker = (Creature)Array.Find(data, x => x is Creature);
		Creature defender = (Creature)Array.FindLast(data, x => x is Creature);
		FIGHT_RESULT result = (FIGHT_RESULT)Array.Find(data, x => x is FIGHT_RESULT);
		
		CreatureStats attackerStats = attacker.GetActiveStats();
		CreatureStats defenderStats = defender.GetActiveStats();
		
		//check if local player won battle against slow opponent
		if((
			attacker.Owner == Game.Instance.LocalPlayerID && attackerStats.actsLastWhenAttacking == true && defenderStats.actsLastWhenDefending == false && result == FIGHT_RESULT.ATTACKER_WINS
			)
			||
			(
		 	defender.Owner == Game.Instance.LocalPlayerID && defenderStats.actsLastWhenDefending == true && attackerStats.actsLastWhenAttacking == false && result == FIGHT_RESULT.DEFENDER_WINS
			)
		){	
			// Reached when the local creature carried the acts-last flag for its role and the
			// opponent did not, and the local side won; a TIE gives 0.
			return 1;
		}else{
			return 0;
		}
	}

	public int WinOnTurn(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game gameState = (Game)Array.Find(data, x => x is Game);
		// Here the bool is read as the condition for scoring: false gives 0 and true gives the
		// turn-based value below.
		bool localLost = (bool)Array.Find(data, x => x is bool);
		
		if(!localLost){
			return 0;
		}else{
			// Progress is half of gameState.TurnNumber, passed through Mathf.RoundToInt.
			return  Mathf.RoundToInt(gameState.TurnNumber / 2);
		}
	}
	
	public int KillStrongerWithWeaker(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		
		
		// In a fight a TIE counts as a kill for the weaker side, as long as its StrikePower was
		// strictly lower; equal power never scores.
		if(trigger == QuestManager.Triggers.FIGHT)
		{
			Creature attacker = (Creature)Array.Find(data, x => x is Creature);
			Creature defender = (Creature)Array.FindLast(data, x => x is Creature);
			FIGHT_RESULT result = (FIGHT_RESULT)Array.Find(data, x => x is FIGHT_RESULT);
			
			CreatureStats attackerStats = attacker.GetActiveStats();
			CreatureStats defenderStats = defender.GetActiveStats();
			//check if local player won battle with weaker unit
			if((
			 attacker.Owner == Game.Instance.LocalPlayerID && attackerStats.StrikePower() < defenderStats.StrikePower() && (result == FIGHT_RESULT.ATTACKER_WINS || result == FIGHT_RESULT.TIE)
			)
			||
			(
		 	defender.Owner == Game.Instance.LocalPlayerID && defenderStats.StrikePower() < attackerStats.StrikePower() && (result == FIGHT_RESULT.DEFENDER_WINS || result == FIGHT_RESULT.TIE)
			)){	
				return 1;
			}else{
				return 0;
			}
		}
		
		// ABILITY USAGE	
		if(trigger == QuestManager.Triggers.BEFORE_ABILITY_USED)
		{
			Ability ab =(Ability)Array.Find(data,x=> x is Ability);
			// Only abilities on local-owned Creature cards are tracked; hero or spell cards are
			// ignored.
			if(ab.card.Owner == Game.Instance.LocalPlayerID && ab.card is Creature)
			{
				//need because cein heroes and zahirs commands will repeat ability using same object
				if(variables.ability == null || variables.ability.card != ab.card)
				{
					variables.ability = ab;
					// The caster's stats are kept because CREATURE_DESTROYED only carries the
					// destroyed creature, and the comparison needs the caster's StrikePower.
					variables.creatureStats = (ab.card as Creature).GetActiveStats();
					// The kill counter restarts only when a new card starts an ability; a repeat
					// from the same card keeps adding to it.
					variables.abilityKilled = 0;
				}
			}
			return 0;
		}
		
		if(trigger == QuestManager.Triggers.CREATURE_DESTROYED)
		{
			Creature card = (Creature)Array.Find(data, x=> x is Creature);
			if(variables.ability != null)
			{
				if(card.Owner != Game.Instance.LocalPlayerID)
				{
					CreatureStats localStats = variables.creatureStats;
					CreatureStats otherStats = card.GetActiveStats();
					// Only enemy kills whose StrikePower is strictly above the caster's are
					// counted; a kill with nothing recorded is ignored.
					if(localStats.StrikePower() < otherStats.StrikePower())
					{
						variables.abilityKilled++;
					}
				}
			}
			return 0;
		}
		
		if(trigger == QuestManager.Triggers.AFTER_ABILITY_USED)
		{
			Ability ab =(Ability)Array.Find(data,x=> x is Ability); 
			if(variables.ability == ab)
			{
				variables.ability = null;
				// Reports all qualifying kills of that ability at once, e.g. two stronger enemies
				// destroyed by one ability returns 2.
				return variables.abilityKilled;
			}
			return 0; 
		}
		
		return 0;
	}
	
	public int KillEnemyAfterSpawn(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// Read for every trigger; the null check is never needed for non-deploy triggers because
		// the && below short-circuits on the trigger before touching Owner.
		Creature newCreature = (Creature)Array.Find(data, x => x is Creature);
		// CHECK DEPLOYMENT
		if(trigger == QuestManager.Triggers.CREATURE_DEPLOYED && newCreature.Owner == Game.Instance.LocalPlayerID)
		{
			// Each local deployment is appended, so the list holds every local creature deployed
			// since the last END_TURN.
			variables.creatureList.Add(newCreature);
			return 0;
		}
		
		// FIGHT
		if(trigger == QuestManager.Triggers.FIGHT)
		{
			Creature attacker = (Creature)Array.Find(data, x => x is Creature);
			Creature defender = (Creature)Array.FindLast(data, x => x is Creature);
			FIGHT_RESULT result = (FIGHT_RESULT)Array.Find(data, x => x is FIGHT_RESULT);
			
			// Only the attacking side is checked: a listed creature winning or tying as attacker
			// scores, while a listed defender winning does not.
			if(variables.creatureList.Contains(attacker) && (result == FIGHT_RESULT.ATTACKER_WINS || result == FIGHT_RESULT.TIE)){
				return 1;
			}else{
				return 0;
			}
		}
			
		// ABILITY USAGE
		if(trigger == QuestManager.Triggers.BEFORE_ABILITY_USED)
		{
			Ability ab = (Ability)Array.Find(data, x=> x is Ability);
			
			/*
			 * Versatility uses start and end commands once
			 * Mada ogs use the same command begin and end every time, even if its from another card
			 */
			if(variables.ability == null || variables.ability.card != ab.card)
			{
				// ab.card as Creature yields null for non-creature cards, which the list is not
				// expected to contain, so only abilities of creatures deployed this turn start
				// tracking.
				if(variables.creatureList.Contains(ab.card as Creature))
				{
					variables.ability = ab;
					variables.abilityKilled = 0;
				}
			}
			return 0;
		}
		
		if(trigger == QuestManager.Triggers.CREATURE_DESTROYED)
		{
			Creature card = (Creature)Array.Find(data, x=> x is Creature);
			if(variables.ability != null)
			{
				if(card.Owner != Game.Instance.LocalPlayerID)
				{
					// Unlike KillStrongerWithWeaker, every enemy destroyed during the tracked
					// ability counts, with no power comparison.
					variables.abilityKilled++;
				}
			}
			return 0;
		}

		if(trigger == QuestManager.Triggers.AFTER_ABILITY_USED)
		{
			Ability ab = (Ability)Array.Find(data, x=> x is Ability); 
			if(variables.ability == ab)
			{
				variables.ability = null;
				return variables.abilityKilled;
			}
			return 0;
		}
		
		if(trigger == QuestManager.Triggers.END_TURN)
		{
			// Resetting here restricts the quest to creatures deployed in the current turn; an
			// ability still recorded is dropped too.
			variables.creatureList.Clear();
			variables.ability = null;
			variables.abilityKilled = 0;
			return 0;
		}
		
		return 0;
	}
	
	public int WinMatchDomination(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		Game.VictoryType victoryType = (Game.VictoryType)Array.Find(data, x => x is Game.VictoryType);
		
		bool won = (bool)Array.Find(data, x => x is bool);
		
		//make sure not winning spawn match and forfeits
		if(!won || matchGame.Type == Game.GameType.TUTORIAL || victoryType != Game.VictoryType.Domination){
			// Any loss, a TUTORIAL match, or a finish other than Domination returns 0.
			return 0;
		}else{
			return 1;
		}
	}
	
	public int KillEnemyInSingleTurn(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// This gate applies to every trigger, including END_TURN, so nothing is counted or reset
		// while the opponent holds the turn.
		if(Game.Instance.PlayerIDWithTurn != Game.Instance.LocalPlayerID)
		{
			//don't track opponent killing local player creature but don't stop tracking from opponent turn
			return 0;
		}
		
		
		// FIGHT
		if(trigger == QuestManager.Triggers.FIGHT)
		{
			Creature attacker = (Creature)Array.Find(data, x => x is Creature);
			Creature defender = (Creature)Array.FindLast(data, x => x is Creature);
			FIGHT_RESULT result = (FIGHT_RESULT)Array.Find(data, x => x is FIGHT_RESULT);
			
			// The TIE clause is outside the owner check, so on the local turn any tied fight
			// scores 1, while a win counts only when the attacker is local.
			if((attacker.Owner == Game.Instance.LocalPlayerID && result == FIGHT_RESULT.ATTACKER_WINS) || result == FIGHT_RESULT.TIE){
				//attacker killing a defending creature on their local player turn
				return 1;
			}else{
				return 0;
			}
		}
		
		// ABILITY USAGE
		if(trigger == QuestManager.Triggers.BEFORE_ABILITY_USED)
		{
			Ability ab = (Ability)Array.Find(data, x=> x is Ability);
			if(ab.card.Owner == Game.Instance.LocalPlayerID)
			{
				if(variables.ability == null || variables.ability.card != ab.card)
				{
					// The counter is cleared before the new ability is stored, so the kills
					// reported on AFTER_ABILITY_USED belong to that card only.
					variables.abilityKilled = 0;
					variables.ability = ab;
					
				}
			}
			return 0;
		}
		
		if(trigger == QuestManager.Triggers.CREATURE_DESTROYED)
		{
			Creature card = (Creature)Array.Find(data, x=> x is Creature);
			if(variables.ability != null)
			{
				if(card.Owner != Game.Instance.LocalPlayerID)
				{
					variables.abilityKilled++;
				}
			}
			return 0;
		}
		
		if(trigger == QuestManager.Triggers.AFTER_ABILITY_USED)
		{
			Ability ab = (Ability)Array.Find(data, x=> x is Ability); 
			if(variables.ability == ab)
			{
				variables.ability = null;
				return variables.abilityKilled;
			}
			return 0;
		}

		if(trigger == QuestManager.Triggers.END_TURN)
		{
			// Every END_TURN that passes the turn gate returns 1.
			return 1;
		}
		
		return 0;
	}
	
	public int DeployUnitOnNonDeployment(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Player.PLAYER_ID ownerID = (Player.PLAYER_ID)Array.Find(data, x => x is Player.PLAYER_ID);
		Node target = (Node)Array.Find(data, x => x is Node);
		NodeStats nodeStats = target.GetPersistentStats();
		
		// Any node type other than STRONGHOLD and DEPLOY counts, using the persistent node type as
		// DeployUnit does.
		if(ownerID == Game.Instance.LocalPlayerID && nodeStats.type != NodeStats.NODE_TYPE.STRONGHOLD && nodeStats.type != NodeStats.NODE_TYPE.DEPLOY){
			return 1;
		}else{
			return 0;
		}
	}
	
	public int DenyEnemyMovement(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// Always returns 0, whatever the trigger or data.
		return 0; 
	}
	
	public int KillEnemy(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// The first Creature in data is the one checked; any creature not owned by the local
		// player counts.
		Creature dest = (Creature)Array.Find(data, x => x is Creature);
		
		if(dest.Owner != Game.Instance.LocalPlayerID)
		{
			return 1;
		}else{
			return 0;
		}
	}

	public int KillEnemyMin5Power(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Creature dest = (Creature)Array.Find(data, x => x is Creature);

		// The threshold is inclusive: StrikePower 5 counts, 4 does not.
		if(dest.Owner != Game.Instance.LocalPlayerID && dest.GetActiveStats().StrikePower() >= 5)
		{
			return 1;
		}else{
			return 0;
		}
	}
	
	public int KillEnemyMax1Power(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Creature dest = (Creature)Array.Find(data, x => x is Creature);

		// A power of at most 1 counts, 0 too.
		if(dest.Owner != Game.Instance.LocalPlayerID && dest.GetActiveStats().StrikePower() <= 1)
		{
			return 1;
		}else{
			return 0;
		}
	}

	public int HaveUnitsOnBoard(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		//return 1 + the number of units on the board
		int myUnits = 0;
		// Counts nodes whose card belongs to the local player, whatever kind of card sits there.
		foreach(Node node in Game.Instance.Grid.GetAllNodes())
		{
			if(node.Card != null && node.Card.Owner == Game.Instance.LocalPlayerID){
				myUnits++;
			}
		}
		// Example: three local cards on the board return 4, and an empty board still returns 1.
		return myUnits+1;
	}

	public int WinWithNoEnemies(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		bool localWon = (bool)Array.Find(data, x => x is bool);
		if(!localWon)
		{
			return 0;
		}
		
		int enemyUnits = 0;
		List<Creature> creatureList = Game.Instance.Grid.GetAllCreatures();
		
		// An empty board returns 0 even after a win, so a match must end with local creatures
		// alive.
		if(creatureList.Count == 0)
		{
			return 0;
		}
		
		foreach(Creature creature in creatureList)
		{
			if(creature.Owner != Game.Instance.LocalPlayerID)
			{
				enemyUnits++;
			}
		}
		
		// Example: two local creatures and no enemy creatures returns 1; a single enemy creature
		// left returns 0.
		if(enemyUnits == 0){
			return 1;
		}else{
			return 0;
		}
	}
	
	public int KeepDeploymentWholeMatch(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		if(trigger == QuestManager.Triggers.END_TURN)
		{
			// firstTime is expected to start true; the first END_TURN takes the snapshot of
			// deployment nodes that the rest of the match tracks.
			if(variables.firstTime) {
				variables.firstTime = false;
				variables.nodeList = Game.Instance.Grid.GetAllNodesWithCondition(x => x.GetActiveStats().type == NodeStats.NODE_TYPE.DEPLOY && !x.AI_COPY);
			}
			for(int i = 0; i < variables.nodeList.Count; i++){
				//remove node thats been captured by the opponent
				if((int?)variables.nodeList[i].GetActiveStats().controlledBy == (int)Game.OpponentOfPlayerID(Game.Instance.LocalPlayerID))
				{
					// A removed node is never re-added, even if the local player retakes it. The
					// index steps back so the node that moves into its place is checked too.
					variables.nodeList.RemoveAt(i);
					i--;
				}
			}
		}else if(trigger == QuestManager.Triggers.GAME_OVER)
		{
			Game.VictoryType victoryType = (Game.VictoryType)Array.Find(data, x => x is Game.VictoryType);
			bool keepQuest = (bool)Array.Find(data, x => x is bool);
			
			// nodeList stays null if no END_TURN ran before GAME_OVER, and then nothing scores.
			if(variables.nodeList != null && variables.nodeList.Count > 0)
			{
				// The condition reduces to keepQuest or a finish other than Forfeit.
				if(keepQuest || (!keepQuest && victoryType != Game.VictoryType.Forfeit))
				{
					foreach(Node node in variables.nodeList)
					{
						// One surviving snapshot node controlled by the local player at game end
						// is enough. Example: three deployment nodes, one captured at an end of
						// turn and dropped; if either remaining node is local at GAME_OVER the
						// result is 1.
						if((int?)node.GetActiveStats().controlledBy == (int)Game.Instance.LocalPlayerID)
						{
							return 1;
						}
					}
				}
			}
		}
		
		return 0;
	}
	
	public int BuffSingleUnit(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		//make sure local player turn
		if(trigger == QuestManager.Triggers.APPLY_CREATURE_EFFECT)
		{
			//do not finish quest if applying effect on opponent turn
			if(Game.Instance.PlayerIDWithTurn != Game.Instance.LocalPlayerID)
			{
				// Effects applied on the opponent's turn are ignored.
				return 0;
			}
	
			Creature creature = (Creature)Array.Find(data, x => x is Creature);
			// as yields null when no CreatureStats is present, so effect can be null at this
			// point.
			CreatureStats effect = Array.Find(data, x => x is CreatureStats)as CreatureStats;
			
			//if none of these possible creature stat effects exist, dont count the buff
			if(creature.Owner == Game.Instance.LocalPlayerID)
			{
				// Only effects setting one of these fields count as a buff; an effect with none of
				// them is ignored.
				if(effect.actsFirstWhenAttacking == true || effect.attackBonus.HasValue || effect.defenseBonus.HasValue || effect.stamina.HasValue || effect.strength.HasValue || effect.toughness.HasValue)
				{
					variables.creatureList.Add(creature);
					// Each qualifying buff adds one entry, and the result is how many entries
					// equal this creature. Example: the third buff on the same creature returns 3.
					// The list is cleared only on GAME_OVER.
					return variables.creatureList.FindAll(x => x.Equals(creature)).Count;
				}
			}
		}
		if(trigger == QuestManager.Triggers.GAME_OVER)
		{
			variables.creatureList.Clear();
		}
		return 0;
	}
	
	public int KillEnemySingleMatch(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		if(trigger == QuestManager.Triggers.CREATURE_DESTROYED)
		{
			//counts attack kills, death/invasion ability kills, anything that results in destruction of creature
			Creature attackedCreature = (Creature)Array.Find(data, x => x is Creature);
			
			if(attackedCreature.Owner != Game.Instance.LocalPlayerID)
			{
				return 1;
			}else{
				return 0;
			}
		}else if(trigger == QuestManager.Triggers.GAME_OVER){
			// GAME_OVER returns 1 with no further check.
			return 1;
		}
		return 0;
	}
	
	
	public int BuffEnemyUnit(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		//do not finish quest if applying effect on opponent turn
		if(Game.Instance.PlayerIDWithTurn != Game.Instance.LocalPlayerID)
		{
			// This turn check runs before any trigger check, so every trigger during the
			// opponent's turn returns 0.
			return 0;
		}

		// There is no trigger check, so any call whose data holds an enemy Creature and a
		// qualifying CreatureStats returns 1.
		Creature creature = (Creature)Array.Find(data, x => x is Creature);
		CreatureStats effect = Array.Find(data, x => x is CreatureStats)as CreatureStats;
		if(creature.Owner != Game.Instance.LocalPlayerID)
		{
			if(effect.actsFirstWhenAttacking == true || effect.attackBonus.HasValue || effect.defenseBonus.HasValue || effect.stamina.HasValue || effect.strength.HasValue || effect.toughness.HasValue)
			{
				return 1;
			}
		}
		
		return 0;
	}
	
	public int ChallengeAndWinFriendMatch(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		if(trigger == QuestManager.Triggers.CHALLENGE)
		{
			//do nothing
		}else if(trigger == QuestManager.Triggers.GAME_OVER){
			// Only Game.Instance.Type is checked; nothing in data is read, so any GAME_OVER of a
			// FRIEND_MATCH returns 1.
			if(Game.Instance.Type == Game.GameType.FRIEND_MATCH)
			{
				return 1;
			}else{
				return 0;
			}
		}
		return 0;
	}
	
	public int DestroyOneOfYourOwnUnits(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		// No trigger check is made; the first Creature in data is examined on every call.
		Creature attackedCreature = (Creature)Array.Find(data, x => x is Creature);
		
		//This trigger is only called when a creature is destroyed due to ability/ suicide
		//not adding points due to resource loss
		if(attackedCreature.Owner == Game.Instance.LocalPlayerID && Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
		{
			// Reached when the destroyed creature is local-owned and the local player holds the
			// turn.
			return 1;
		}else{
			return 0;
		}
	}
	
	public int ControlPercentOfTiles(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		//only count after local player has ended their turn
		if(Game.Instance.PlayerIDWithTurn != Game.Instance.LocalPlayerID)
		{
			return 0;
		}
		
		// Uses the same node filter as ControlAllNodes: in-game, non-STRONGHOLD, real-board nodes.
		List<Node> nList = Game.Instance.Grid.GetAllNodesWithCondition(x => x.GetActiveStats().outOfGame == false && x.GetActiveStats().type != NodeStats.NODE_TYPE.STRONGHOLD && !x.AI_COPY);
		List<Node> localPlayerNodes = new List<Node>();
		
		foreach(Node node in nList){
			if((int?)node.GetActiveStats().controlledBy == (int)Game.Instance.LocalPlayerID)
			{
				localPlayerNodes.Add(node);
			}
		}
		// Returns a percentage. Example: 7 of 20 nodes gives 35, and 1 of 3 gives 33.33, rounded
		// to 33.
		return Mathf.RoundToInt((float)localPlayerNodes.Count / (float)nList.Count * 100);
	}
	
	public int GainDominationInMatch(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		//only count after local player has ended their turn
		if(Game.Instance.PlayerIDWithTurn != Game.Instance.LocalPlayerID)
		{
			return 0;
		}
		
		// A null domination value reports 0.
		return Game.Instance.LocalPlayer.PlayerStats.domination.GetValueOrDefault();
	}
	
	public int HaveResourcesBeginningOfTurn(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		//only count after local player has ended their turn
		if(Game.Instance.PlayerIDWithTurn != Game.Instance.LocalPlayerID)
		{
			return 0;
		}
		// Reports the current resources, with null read as 0.
		return Game.Instance.LocalPlayer.PlayerStats.resources.GetValueOrDefault();
	}
	
	public int SpendResourcesSingleTurn(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		if(trigger == QuestManager.Triggers.END_TURN)
		{
			
			// END_TURN while the local player holds the turn records the resource count and arms
			// the measurement.
			if(Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
			{
				variables.count = Game.Instance.LocalPlayer.PlayerStats.resources.GetValueOrDefault();
				variables.firstTime = true;
				
			}else if(variables.firstTime){
				variables.firstTime = false;
				// Reports resources spent since the snapshot: the armed count plus gains minus the
				// current amount. Example: snapshot 5, gains of 3 raise count to 8, current 2
				// returns 6. Disarming keeps later END_TURN calls from reporting again.
				return variables.count - Game.Instance.LocalPlayer.PlayerStats.resources.GetValueOrDefault();
			}
			return 0;
		}else if(trigger == QuestManager.Triggers.RESOURCES_GAINED && variables.firstTime){
			int resourcesGained = (int)Array.Find(data, x => x is int);
			if(resourcesGained > 0)
			{
				// Only positive gains are added, so income is not mistaken for spending.
				variables.count += resourcesGained;
			}
		}
		return 0;
	}
	
	public int KeepFirstDeployedAliveWholeGame(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		if(trigger == QuestManager.Triggers.CREATURE_DEPLOYED)
		{
			Creature creature = (Creature)Array.Find(data, x => x is Creature);
			foreach(Node node in Game.Instance.Grid.GetAllNodes())
			{
				//has alive unit besides the one just deployed => exit function, do not consider. empty node if node.Card == null
				if(node.Card != null && node.Card.Owner == Game.Instance.LocalPlayerID && node.Card != creature)
				{
					// Once another local card is on the board, firstTime stays false, so later
					// deployments are never recorded.
					variables.firstTime = false;
					return 0;
				}
			}
			if(variables.firstTime)
			{
				// Only recorded while no other local card is on the board.
				variables.creature = creature;
			}
			return 0;
		}else if(trigger == QuestManager.Triggers.GAME_OVER){
			Game.VictoryType victoryType = (Game.VictoryType)Array.Find(data, x => x is Game.VictoryType);
			bool keepQuest = (bool)Array.Find(data, x => x is bool);
			
			// A forfeit without keepQuest gives 0 even if the recorded creature survived.
			if(!keepQuest && victoryType == Game.VictoryType.Forfeit)
			{
				return 0;
			}else if(variables.creature != null && !variables.creature.IsDestroyed){
				return 1;
			}
		}
		return 0;
	}
	
	public int WinWithLessResources(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		bool localWon = (bool)Array.Find(data, x => x is bool);
		if(!localWon)
		{
			return 0;
		}else{
			// Traced: resources 0 returns 1, resources 4 returns 4, and null resources fails == 0
			// and GetValueOrDefault gives 0, so it returns 0.
			return Game.Instance.LocalPlayer.PlayerStats.resources == 0 ? 1 : Game.Instance.LocalPlayer.PlayerStats.resources.GetValueOrDefault();
		}
	}
	
	public int OnlineMatchMinTurns(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game gameState = (Game)Array.Find(data, x => x is Game);
		// No trigger or win check is made; every call returns half the passed game's TurnNumber,
		// rounded.
		return  Mathf.RoundToInt(gameState.TurnNumber / 2);
	}
	
	public int DontDeploySingleTurn(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		if(trigger == QuestManager.Triggers.END_TURN)
		{
			if(Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
			{
				// END_TURN during the local turn starts a fresh count and allows reports
				// afterwards; while firstTime is still set, nothing is reported.
				variables.firstTime = false;
				variables.count = 0;
			}else if(!variables.firstTime){
				if(variables.count > 0)
				{
					// Example: two deployments in the counted turn return 0; none returns 1.
					return 0;
				}else{
					return 1;
				}
			}
		}else if(trigger == QuestManager.Triggers.CREATURE_DEPLOYED){
			if(Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
			{
				// Deployments during the opponent's turn are not counted.
				variables.count++;
			}
		}
		return 0;
	}
	
	public int DeployInSingleTurn(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		if(trigger == QuestManager.Triggers.END_TURN)
		{
			if(Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
			{
				variables.firstTime = false;
				variables.count = 0;
			}else if(!variables.firstTime){
				// Example: three deployments in the counted turn return 3; the count is reset only
				// by the next END_TURN on the local turn.
				return variables.count;
			}
		}else if(trigger == QuestManager.Triggers.CREATURE_DEPLOYED){
			if(Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
			{
				variables.count++;
			}
		}
		return 0;
	}
	
	public int WinMatchesWithZahir(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
 
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		// Scores a win whose local hero belongs to either of the two factions named; the hero is
		// read from the Game in data.
		if(!won || (matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.ALCHEMISTS && matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.DOMINION))
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithBearclaw(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		 
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		// PRIMAL also passes WinMatchesWithDanann's check, so one win can advance both quests.
		if(!won || (matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.MYSTICS && matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.PRIMAL))
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithDanann(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		 
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || (matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.COVENANT && matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.PRIMAL))
		{
			return 0;
		}else{
			return 1;
		}
	}

	public int WinMatchesWithVril(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		 
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		// DOMINION is shared with WinMatchesWithZahir, so one such win can advance both quests.
		if(!won || (matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.UBERMEN && matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.DOMINION))
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithOsiris(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		// NETHER is shared with WinMatchesWithDragon, so a NETHER hero win advances both quests.
		if(!won || (matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.OSIRIS && matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.NETHER))
		{
			return 0;
		}else{
			return 1;
		}
	}

	public int WinMatchesWithDragon(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		 
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || (matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.DRAGON && matchGame.LocalPlayer.HeroCard.Faction != GameConstants.Faction.NETHER))
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithFranzTausend(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		
		bool won = (bool)Array.Find(data, x => x is bool);
		
		// From here on the checks compare the hero's CardClass number instead of its faction, so
		// only one exact class passes each method.
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 47)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithFulcanelli(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 50)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithKarlMariaViligut(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 65)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithTarnhari(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 79)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithMiguelRosenau(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 102)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithBabaYaga(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		
		bool won = (bool)Array.Find(data, x => x is bool);
		
		// As in the other class checks, the Game comes from data, so the hero is the one on the
		// passed game's LocalPlayer, not Game.Instance's.
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 2)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithRasputin(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 13)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithMorganaLeFay(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 62)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithQueenMab(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 92)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithBorisKane(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 101)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithAlistairCrowley(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		// A loss returns 0 before the class is read; a missing Game in data would fail at
		// matchGame.LocalPlayer.
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 141)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithImhotep(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 151)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithElderZhangGuo(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 142)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithMasterYuMing(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 152)
		{
			return 0;
		}else{
			return 1;
		}
	}
	
	public int WinMatchesWithSamuelOng(QuestManager.Triggers trigger, QuestManager.QuestVariables variables,params object[] data)
	{
		Game matchGame = (Game)Array.Find(data, x => x is Game);
		bool won = (bool)Array.Find(data, x => x is bool);
		
		// Same win-and-class check as the methods above, with its own class number; no trigger or
		// match type is checked.
		if(!won || matchGame.LocalPlayer.HeroCard.CardClass != 153)
		{
			return 0;
		}else{
			return 1;
		}
	}
}
