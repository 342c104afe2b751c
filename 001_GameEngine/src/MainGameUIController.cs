/*
 * Drives the in-match board UI: it holds the current UI_MODE, turns taps on cards, nodes, heroes
 * and bar buttons into PlayController calls, and reacts to engine events such as targeting
 * requests, fights, turn changes and game over. Selection state lives in selectedIfCard,
 * abilityCard and heroCard, and the UIMode setter is the hub: it records the previous mode, drops
 * a pending ability on NORMAL, shows the matching prompt and raises the static UIModeChanged
 * event. Coroutines run the turn and idle timers for networked games, animate fights, and poll the
 * AI or scripted tutorial opponent during its turn. Start must run before most handlers, since it
 * finds the menu handler and notifiers and creates the tutorial props that the tutorial accessors
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;

public class MainGameUIController : MonoBehaviour 
{
	public GridTest grid;
	public CreatureInspector creatureInspector;
	public UIButton musicToggleButton;
	public UIButton soundToggleButton;
	public UIButton endturnButton;
	public GameObject playerBar;
	public GameObject opponentBar;
	public GameObject tutorialClickDisabler;
	public GameObject yourTurn;
	public IfGameOverScreen gameOverScreen;
	public TimeOutView timeOutview;
	public UIButton graveyardButton;
	public UIButton opponentGraveyardButton;
	/// <summary>
	/// Time.time of the last press on a graveyard button: 0 until the first press, and
	/// float.MaxValue once that press has been used for a tip or cancelled, which makes any later
	/// hold duration negative so BarGraveyardInput ignores it.
	/// </summary>
	private float graveyardPress = 0f;
	private GameObject tutBird;
	private GameObject arrow;
	private GameObject enemyCardCover;
	private Tutorial tutorial;
	
	public UIPanel pauseMenu;
	public bool isPauseMenuOpen = false;
	private MessageBar mainNotifier;
	private MessageBar secondaryNotifier;
	/// <summary>
	/// Set while a remote controller reports that hand cards or the discard pile are being updated;
	/// ShowUpdateBar combines this flag and discard into one message.
	/// </summary>
	private bool cards = false;
	private bool discard = false;
	
	public delegate void UIModeChangedHandler(UI_MODE newMode, UI_MODE oldMode);
	public delegate bool SelectionHandler(GameObject card, bool selected);
	/// <summary>
	/// Per-axis strength passed to iTween.ShakePosition when a creature on the board activates an
	/// ability; z is zero so the card shakes only within the board plane.
	/// </summary>
	public Vector3 shakeAmount = new Vector3(0.1f,0.1f,0.0f);
	/// <summary>
	/// When false, SelectCard drops every card tap, after it has already reset the idle timer.
	/// </summary>
	private bool allowCardSelection = true;
	
	/// <summary>
	/// Static, so every listener in the scene hears every mode change; OnDestroy sets it to null,
	/// which drops all subscribers at once.
	/// </summary>
	public static event UIModeChangedHandler UIModeChanged;
	/// <summary>
	/// Starts with an empty handler so the SelectedIfCard setter can raise it without a null check.
	/// </summary>
	public event Action<IfCard> SelectedCardChangedEvent = (_ => {});
	/// <summary>
	/// Values are interaction states rather than screens: most *_SELECTION values are entered from
	/// AbilityTargetingHandler and IsValidAbilityTargetForMode checks taps against them, while
	/// LOCAL_TURN, OPPONENTS_TURN and GAME_OVER come from turn and game-over handling.
	/// </summary>
	public enum UI_MODE
	{
		NORMAL,
		CARD_INSPECT,
		ZOOMED_CARD_VIEW,
		ZOOMED_CARD_VIEW_NON_BATCHED,
		DISCARD_PILE,
		ENEMY_DISCARD_PILE,
		UNIT_MOVE,
		UNIT_DEPLOY,
		HERO_SELECTION,
		ENEMY_HERO_SELECTION,
		ABILITY_ACTIVATION,
		ENEMY_CREATURE_SELECTION,
		FRIENDLY_CREATURE_SELECTION,
		ANY_CREATURE_SELECTION,
		ADJACENT_ENEMY_SELECTION,
		ADJACENT_FRIENDLY_SELECTION,
		ANY_ADJACENT_SELECTION,
		SACRIFICE_SELECTION,
		SACRIFICE_ADJ_EMPTY_NODE_SELECTION,
		NEUTRAL_NODE_SELECTION,
		FRIENDLY_NODE_SELECTION,
		ALL_FRIENDLY_NODES_SELECTION,
		ANY_NODE_SELECTION,
		LOCAL_TURN,
		OPPONENTS_TURN,
		GAME_OVER,
		ADJACENT_EMPTY_NODE,
		ANY_FRIENDLY_CREATURE_NOT_ON_LOCATION,
		ADJACENT_NODE_OR_ENEMY_CREATURE,
		ADJACENT_NODE_OR_ANY_CREATURE,
		ADJACENT_UNIT_NEXT_TO_FRIENDLY_UNIT,
		ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE_OR_LESS,		
		FRIENDLY_CREATURE_NO_SELF_NO_STRONGHOLD
	};
	
	public bool AllowNextTutorial
	{
		get { return allowNextTutorial; }
		set { allowNextTutorial = value; }
	}
	
	/// <summary>
	/// In hotseat both seats sit at this device, so any player ID counts as local; in AI, remote,
	/// friend and tutorial games only LocalPlayerID does, and any other game type yields false.
	/// Used to decide whether an event came from the other side and should be announced.
	/// </summary>
	private bool IsLocalPlayer(Player.PLAYER_ID playerID)
	{
		return Game.Instance.Type == Game.GameType.LOCAL_HOTSEAT
			|| ((Game.Instance.Type == Game.GameType.LOCAL_AI || Game.Instance.Type == Game.GameType.REMOTE
				|| Game.Instance.Type == Game.GameType.FRIEND_MATCH || Game.Instance.Type == Game.GameType.TUTORIAL)
				&& playerID == Game.Instance.LocalPlayerID);
	}
	
	private static MainGameUIController _instance;
	
	/// <summary>
	/// Looked up lazily through the MainGameUIController tag and cached; if no tagged object exists
	/// yet it returns null and searches again on the next access. Release clears the cache so a
	/// later scene finds its own controller.
	/// </summary>
	public static MainGameUIController Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainGameUIController");
				if (go != null)
				{
					_instance = go.GetComponent<MainGameUIController>();
				}
			}
			return _instance;                
		}
	}
	
	public static void Release()
	{
		_instance = null;
	}
	
	/// <summary>
	/// In a tutorial input is locked from the very start; TurnStartAnimation and the fight
	/// coroutines are places in this class that unlock it again.
	/// </summary>
	private void Awake()
	{
		if (TutorialManager.GameStarted)
			UIManager.instance.LockInput();
	}
	
	private void Start()
	{
		// AI is false here, so this controller also subscribes to GameOverEvent. The AI pollers
		// call RegisterEventHandlers(true) again on every move, which replaces the other handlers.
		RegisterEventHandlers(false);
	
		// The turn and idle timers run only for games against a remote side; hotseat, local AI and
		// tutorial games get no time limits here.
		if (Game.Instance.Type != Game.GameType.LOCAL_HOTSEAT && Game.Instance.Type != Game.GameType.LOCAL_AI 
			&& Game.Instance.Type != Game.GameType.TUTORIAL)
		{
			this.localTurnStartTime = DateTime.Now;		
			this.previousActionTime = DateTime.Now;
			StartCoroutine(TimeoutTimerElapsed());
		}
		
		// These lookups use fixed names and tags and assume the objects exist. Every branch of the
		// UIMode setter touches mainNotifier, so any mode assignment before this line would hit a
		// null notifier.
		menuHandler = GameObject.Find("MenuHandler").transform.GetComponentInChildren<MenuHandler>();
		this.mainNotifier = GameObject.FindWithTag("MainGameNotifier").GetComponent<MessageBar>();
		this.secondaryNotifier = GameObject.FindWithTag("MainGameBarNotifier").GetComponent<MessageBar>();
		// In the first three tutorials the main notifier's sprite and both of its texts are
		// hidden, the notifier is moved to (200,200,200), and the menu button is moved 8 units
		// toward negative z.
		if (TutorialManager.GameStarted && TutorialManager.Instance.IsOneOfTheFirstThreeTutorials)
		{
			mainNotifier.transform.GetComponentInChildren<PackedSprite>().Hide(true);
			mainNotifier.transform.FindChild("text").GetComponentInChildren<SpriteText>().Hide(true);
			mainNotifier.transform.FindChild("text2").GetComponentInChildren<SpriteText>().Hide(true);
			mainNotifier.transform.position = new Vector3(200,200,200);
			MoveObjectOnZPlane("Menu button", -8);
		}
	        
        // Both graveyard buttons share one input handler; the Data string tells BarGraveyardInput
        // which side was pressed.
        this.graveyardButton.SetInputDelegate(this.BarGraveyardInput);
        this.graveyardButton.Data = "player";
        this.opponentGraveyardButton.SetInputDelegate(this.BarGraveyardInput);
        this.opponentGraveyardButton.Data = "opponent";
        
        // Tutorial props are instantiated from Resources once per match; the arrow and bird start
        // at (200,200,200), and the enemy card cover sits at (0, 19.6, 0) only in the first three
        // tutorials.
        if (TutorialManager.GameStarted)
		{
			enemyCardCover = (GameObject)GameObject.Instantiate(Resources.Load("Tutorial/enemycardcover"));
			GameObject tutHandler = (GameObject)GameObject.Instantiate(Resources.Load("Support/TutorialHandler"));
			if (TutorialManager.Instance.IsOneOfTheFirstThreeTutorials)
				enemyCardCover.transform.position = new Vector3(0, 19.6f, 0);
			else
				enemyCardCover.transform.position = new Vector3(200,200,200);
			
			arrow = (GameObject)GameObject.Instantiate(Resources.Load("Tutorial/arrow"));
			arrow.transform.position = new Vector3(200,200,200);
			
			tutBird = (GameObject)GameObject.Instantiate(Resources.Load("Tutorial/bird"));
			tutBird.transform.position = new Vector3(200,200,200);
			
			// bigArrow holds the serialized prefab until this line and the scene instance
			// afterwards; TutorialArrowBig reads the instance.
			if (bigArrow != null)
			{
				bigArrow = (GameObject.Instantiate(bigArrow) as GameObject);
				bigArrow.transform.position = new Vector3(200,200,200);
			}
			
			// tutorialCardStatsInstance stays null when no prefab is assigned, and
			// TutorialCardstats then throws.
			if (tutorialCardStats != null)
				tutorialCardStatsInstance = (GameObject)GameObject.Instantiate(tutorialCardStats);
				
			TutorialUIController.Instance.SetTutorialUI();
		}
	}	
	
	/// <summary>
	/// Unsubscribing first keeps each handler at a single subscription however often this runs,
	/// which matters because both pollers call it before every opponent move. With AI true the
	/// GameOverEvent subscription is neither removed nor added. The PlayController events bind to
	/// whatever PlayController.Instance is at call time.
	/// </summary>
	public void RegisterEventHandlers(bool AI)
	{
		UnregisterEventHandlers(AI);
		Ability.TargetingRequiredEvent += this.AbilityTargetingHandler;
		Ability.SacrificeRequiredEvent += this.SacrificeTargetingHandler;
		if (!AI)
			Game.Instance.GameOverEvent += this.GameOver;
		Game.Instance.TurnChangedEvent += this.TurnChangedHandler;
		Game.Instance.GameStarting += GameStartHandler;
		Ability.AbilityActivated += this.AbilityActivatedHandler;
		Customization.FightEvent += this.HandleFightEvent;
		Customization.UnitMovedToNode += this.HandleUnitMovedToNode;
		PlayController.Instance.FightStartingEvent += this.HandleFightStartingEvent;
		PlayController.Instance.CreatureDeployed += this.CreatureDeployed;
		MessageReplyHandler.DesyncronizedEvent += this.Desyncronized;
		TutorialUIController.ShowTutorialParticlesEvent += this.ShowTutorialParticlesHandler;
		// These sync events exist only on the remote controller; they set the cards and discard
		// flags behind ShowUpdateBar.
		if (PlayController.Instance is RemotePlayController)
		{
			(PlayController.Instance as RemotePlayController).UpdatingCards += this.ShowUpdatingCards;
			(PlayController.Instance as RemotePlayController).UpdatingDiscardPile += this.ShowUpdatingDiscardPile;
			(PlayController.Instance as RemotePlayController).CardsUpdated += this.HideUpdatingCards;
			(PlayController.Instance as RemotePlayController).DiscardPileUpdated += this.HideUpdatingDiscardPile;
		}
	}
	
	/// <summary>
	/// Mirrors RegisterEventHandlers handler for handler, including leaving GameOverEvent alone
	/// when AI is true, so the two can be paired repeatedly.
	/// </summary>
	public void UnregisterEventHandlers(bool AI)
	{
		Ability.TargetingRequiredEvent -= this.AbilityTargetingHandler;
		Ability.SacrificeRequiredEvent -= this.SacrificeTargetingHandler;
		if (!AI)
			Game.Instance.GameOverEvent -= this.GameOver;
		Game.Instance.TurnChangedEvent -= this.TurnChangedHandler;
		Game.Instance.GameStarting -= GameStartHandler;
		Ability.AbilityActivated -= this.AbilityActivatedHandler;
		Customization.FightEvent -= this.HandleFightEvent;
		Customization.UnitMovedToNode -= this.HandleUnitMovedToNode;
		PlayController.Instance.FightStartingEvent -= this.HandleFightStartingEvent;
		PlayController.Instance.CreatureDeployed -= this.CreatureDeployed;
		MessageReplyHandler.DesyncronizedEvent -= this.Desyncronized;
		TutorialUIController.ShowTutorialParticlesEvent -= this.ShowTutorialParticlesHandler;
		if (PlayController.Instance is RemotePlayController)
		{
			(PlayController.Instance as RemotePlayController).UpdatingCards -= this.ShowUpdatingCards;
			(PlayController.Instance as RemotePlayController).UpdatingDiscardPile -= this.ShowUpdatingDiscardPile;
			(PlayController.Instance as RemotePlayController).CardsUpdated -= this.HideUpdatingCards;
			(PlayController.Instance as RemotePlayController).DiscardPileUpdated -= this.HideUpdatingDiscardPile;
		}
	}
	
	/// <summary>
	/// Unlike UnregisterEventHandlers, this checks Game.Instance and PlayController.Instance for
	/// null, so it does not throw if either has already been cleared when the object is disabled.
	/// </summary>
	private void OnDisable()
	{
		// UI mode events
		Ability.TargetingRequiredEvent -= this.AbilityTargetingHandler;
		Ability.SacrificeRequiredEvent -= this.SacrificeTargetingHandler;
		if (Game.Instance != null)
		{
			Game.Instance.GameOverEvent -= this.GameOver;
			Game.Instance.TurnChangedEvent -= this.TurnChangedHandler;
			Game.Instance.GameStarting -= GameStartHandler;
		}
		Ability.AbilityActivated -= this.AbilityActivatedHandler;
		Customization.FightEvent -= this.HandleFightEvent;
		Customization.UnitMovedToNode -= this.HandleUnitMovedToNode;
		if (PlayController.Instance != null)
			PlayController.Instance.FightStartingEvent -= this.HandleFightStartingEvent;
		MessageReplyHandler.DesyncronizedEvent -= this.Desyncronized;
	}
	
	private void OnDestroy()
	{
		// Clearing the static event drops every subscriber, including those on other objects, so a
		// later controller starts with no listeners.
		UIModeChanged = null;
		grid = null;
		creatureInspector = null;
	}
	
	/// <summary>
	/// A desync ends the match at once: the opponent of the local player is declared winner with
	/// Lost_Connection.
	/// </summary>
	private void Desyncronized()
	{
		Game game = Game.Instance;
		Player.PLAYER_ID localID = game.LocalPlayerID;
		Player.PLAYER_ID opponent = Game.OpponentOfPlayerID(localID);
		game.GameOver(opponent, Game.VictoryType.Lost_Connection);
	}
	
	/// <summary>
	/// Counts one-second ticks spent outside the local turn; nothing here resets it, so the
	/// ten-tick keep-alive cadence simply carries on across turns.
	/// </summary>
	private int secondsWaited;

	/// <summary>
	/// Ticks once per second for the whole match in networked games. Both limits count from
	/// timestamps that are refreshed on every tick outside the local turn, so they effectively
	/// start when the local turn begins; ResetIdleTimer also moves previousActionTime. Whichever
	/// limit is nearer decides what is shown and how the turn ends.
	/// </summary>
	private IEnumerator TimeoutTimerElapsed()
	{
		while (true) 
		{
			yield return new WaitForSeconds(1.0f);
			TimeSpan timeSinceTurnStart = DateTime.Now - this.LocalTurnStartTime;
			TimeSpan timeSinceLastAction = DateTime.Now - this.previousActionTime;
			
			// Outside the local turn or after game over nothing can time out; the refreshed
			// timestamps mean the clocks start fresh when the turn comes back.
			if (Game.Instance.IsGameOver || (Game.Instance.LocalPlayerID != Game.Instance.PlayerIDWithTurn))
			{
				this.localTurnStartTime = DateTime.Now;
				this.previousActionTime = DateTime.Now;
				// While the opponent plays, the server hears every ten seconds that this side is
				// still there.
				if (!Game.Instance.IsGameOver && ++secondsWaited % 10 == 0)
					MessageCreator._StillAlive();
				continue;
			}
			
			// check if player is idle for >90s
			float idleTimeLeft = GameConstants.IDLE_TIME_LIMIT - (float)timeSinceLastAction.TotalSeconds;
			// Both values are seconds remaining and turn negative once a limit is passed; for
			// example a limit of 120 s with 45 s elapsed leaves 75.
			float turnTimeLeft = GameConstants.TURN_TIME_LIMIT - (float)timeSinceTurnStart.TotalSeconds;
			
			bool timedOut = false;
			float timeLeft;
			float warningMargin;
			string warningText;
			
			// check if idle timeout comes first
			if (idleTimeLeft < turnTimeLeft)
			{
				timeLeft = idleTimeLeft;
				warningMargin = GameConstants.IDLE_TIME_LIMIT_WARNING_START;
				warningText = Translations.GetString(Translations.ID.Message_TimerWarning_Idle_LocalPlayer)+" ";
				
				// The idle countdown goes to the dedicated timeout view on every tick of this
				// branch, not to the notifier.
				timeOutview.UpdateTimeLeft(timeLeft);
				
				// The idle branch ends the turn only 1.5 s past the limit: at timeLeft -1.0 it
				// still continues, at -1.6 timedOut is set and control falls through to EndTurn.
				// It can never reach the notifier warning below, since timeLeft is already
				// negative.
				if (timeLeft+1.5f < 0)
				{
					timedOut = true;
				}
				else
				{
					continue;
				}
			} 
			else 
			{
				// When the turn limit is nearer, the idle view is hidden and the ordinary notifier
				// warning below is used instead.
				timeOutview.Hide();
				timeLeft = turnTimeLeft;
				warningMargin = GameConstants.TURN_TIME_LIMIT_WARNING_START;
				warningText = Translations.GetString(Translations.ID.Message_TimerWarning_Turn_LocalPlayer)+" ";
			}
			
			// A negative value ends the local turn; timedOut is true only when coming from the
			// idle branch. While the turn has not yet changed, later ticks land here again.
			if (timeLeft < 0)
			{
				PlayController.Instance.EndTurn(Game.Instance.LocalPlayerID, timedOut);
			} 
			else if ((timeLeft < warningMargin) && (timeLeft >= 0))
			{
				this.menuHandler.Uninitialize(true);
				AudioManager._PlaySfx(SFX.Timer);
				this.mainNotifier.DisplayMessage(warningText + Mathf.FloorToInt(timeLeft) + " "+Translations.GetString(Translations.ID.MatchFormat_Seconds));
			}
		}
	}
	/// <summary>
	/// Called on taps handled here. It counts only in networked games during the local turn, and it
	/// throttles itself: previousActionTime moves and a keep-alive is sent only if more than 15 s
	/// passed since the last recorded action, so a tap 10 s later leaves the idle clock running
	/// while one 16 s later restarts it.
	/// </summary>
	public void ResetIdleTimer()
	{
		if (Game.Instance.Type != Game.GameType.LOCAL_HOTSEAT && Game.Instance.Type != Game.GameType.LOCAL_AI 
			&& Game.Instance.Type != Game.GameType.TUTORIAL)
		{
			if (Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
			{
				if ((DateTime.Now - this.previousActionTime).TotalSeconds > 15)
				{
					this.previousActionTime = DateTime.Now;
					MessageCreator._StillAlive();
				}
			}
		}
	}
	
	/// <summary>
	/// Raised when a fight begins; the fight coroutines clear both flags once the animation has
	/// played.
	/// </summary>
	private void HandleFightStartingEvent()
	{
		OngoingFight = true;
		OngoingAnimation = true;
	}
	
	/// <summary>
	/// The tutorial coroutine is used only in RULES_1 on turn 2; every other fight, in or out of a
	/// tutorial, uses FightCoroutine.
	/// </summary>
	private void HandleFightEvent(Creature attacker, Customization.FightEventHelper attackerDamage, Creature defender, Customization.FightEventHelper defenderDamage)
	{
		if (!TutorialManager.GameStarted)
		{
			StartCoroutine(FightCoroutine(attacker, attackerDamage, defender, defenderDamage));
		}
		else 
		{
			if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1 && Game.Instance.TurnNumber == 2)
			{
				StartCoroutine(TutorialFightCoroutine(attacker, attackerDamage, defender, defenderDamage));
			}
			else 
			{
				StartCoroutine(FightCoroutine(attacker, attackerDamage, defender, defenderDamage));
			}
		}
	}
	
	/// <summary>
	/// Timeline: the defender flashes and shows its damage at once, Battle starts the lunge, the
	/// attacker shows its own damage 0.3 s later, and 1.2 s after that the fight counts as over. A
	/// healthAfter below zero skips that side's damage effect. The shown amount is after minus
	/// before, so health dropping from 5 to 3 displays -2.
	/// </summary>
	private IEnumerator FightCoroutine(Creature attacker, Customization.FightEventHelper attackerDamage, Creature defender, Customization.FightEventHelper defenderDamage)
	{
		IfMiniCard attackerCard = grid.GetMiniCardWithID(attacker.CardID);
		IfMiniCard defenderCard = grid.GetMiniCardWithID(defender.CardID);
		
		if (defenderDamage.healthAfter >= 0)
		{	
			defenderCard.Flash(IfMiniCard.FLASH_COLOR.DAMAGE);
			defenderCard.ShowDamageEffect(defenderDamage.healthAfter - defenderDamage.healthBefore);
		}
		
		float time = 0.4f;
		// Unit vector from the defender's position toward the attacker's, flattened to the board
		// plane; Battle uses it for both pushes and their returns.
		Vector3 direction = (attackerCard.gameObject.transform.position - defenderCard.gameObject.transform.position).normalized;
		direction.z = 0.0f;
		
		Battle(attackerCard.gameObject, defenderCard.gameObject, direction, time);
		
		// time - 0.1 matches the delay StartBattle uses before moving the defender, so the
		// attacker's damage appears in step with that move.
		yield return new WaitForSeconds(time - 0.1f);
		
		if (attackerDamage.healthAfter >= 0)
		{	
			attackerCard.Flash(IfMiniCard.FLASH_COLOR.DAMAGE);
			attackerCard.ShowDamageEffect(attackerDamage.healthAfter - attackerDamage.healthBefore);
		}
		
		yield return new WaitForSeconds(1.2f);

		// The fight is over with its animation: the queued board changes run, and input is
		// unlocked; the lock itself is taken elsewhere.
		OngoingFight = false;
		OngoingAnimation = false;
		UIManager.instance.UnlockInput();
	}
	
	private IEnumerator TutorialFightCoroutine(Creature attacker, Customization.FightEventHelper attackerDamage, Creature defender, Customization.FightEventHelper defenderDamage)
	{
		IfMiniCard attackerCard = grid.GetMiniCardWithID(attacker.CardID);
		IfMiniCard defenderCard = grid.GetMiniCardWithID(defender.CardID);
		
		if (defenderDamage.healthAfter >= 0)
		{	
			defenderCard.Flash(IfMiniCard.FLASH_COLOR.DAMAGE);
			defenderCard.ShowDamageEffect(defenderDamage.healthAfter - defenderDamage.healthBefore);
		}
		
		float time = 0.4f;
		Vector3 direction = (attackerCard.gameObject.transform.position - defenderCard.gameObject.transform.position).normalized;
		direction.z = 0.0f;
		
		Battle(attackerCard.gameObject, defenderCard.gameObject, direction, time);
		
		yield return new WaitForSeconds(time - 0.1f);
		
		if (attackerDamage.healthAfter >= 0)
		{	
			attackerCard.Flash(IfMiniCard.FLASH_COLOR.DAMAGE);
			attackerCard.ShowDamageEffect(attackerDamage.healthAfter - attackerDamage.healthBefore);
		}
		
		// The only difference from FightCoroutine: 2.2 s instead of 1.2 s before the fight counts
		// as over and input is unlocked.
		yield return new WaitForSeconds(2.2f);

		OngoingFight = false;
		OngoingAnimation = false;
		UIManager.instance.UnlockInput();
	}
	
	/// <summary>
	/// Chooses the animation only; damage display and clearing the fight flags stay with the fight
	/// coroutines. In RULES_1 turn 2 only the first half of the motion plays.
	/// </summary>
	public void Battle(GameObject attacker, GameObject defender, Vector3 direction, float time)
	{
		if (!TutorialManager.GameStarted)
			StartCoroutine(StartBattle(attacker, defender, direction, time));
		else 
		{
			if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1 && Game.Instance.TurnNumber == 2)
				StartCoroutine(TutorialBattle(attacker, defender, direction, time));
			else
				StartCoroutine(StartBattle(attacker, defender, direction, time));
		}
	}
	
	/// <summary>
	/// Plays the second half that TutorialBattle leaves out; run after it, the two match
	/// StartBattle apart from the final wait.
	/// </summary>
	private void RestOfTheBattle(GameObject attacker, GameObject defender, Vector3 direction, float time)
	{
		StartCoroutine(RestOfTutorialBattle(attacker, defender, direction, time));
	}
	
	/// <summary>
	/// The attacker moves 0.3 along direction over time seconds; time - 0.1 later the defender
	/// moves 0.1 along it over 0.3 s; 0.2 s after that both flash white and the attacker moves back
	/// by 0.3, and 0.1 s later the defender moves back by 0.1, so both return to their start if the
	/// tweens complete.
	/// </summary>
	private IEnumerator StartBattle(GameObject attacker, GameObject defender, Vector3 direction, float time)
	{
		iTween.MoveBy(attacker, iTween.Hash("amount", direction * 0.3f, "time", time, "easetype", iTween.EaseType.attack));
		
		yield return new WaitForSeconds(time - 0.1f);
		
		iTween.MoveBy(defender, direction * 0.1f, 0.3f);
		
		yield return new WaitForSeconds(0.2f);
		
		attacker.GetComponentInChildren<IfMiniCard>().Flash(IfMiniCard.FLASH_COLOR.WHITE);
		defender.GetComponentInChildren<IfMiniCard>().Flash(IfMiniCard.FLASH_COLOR.WHITE);
		
		iTween.MoveBy(attacker, iTween.Hash("amount", -direction * 0.3f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuart));
		
		yield return new WaitForSeconds(0.1f);
		
		iTween.MoveBy(defender, -direction * 0.1f, 0.2f);
		
		yield return new WaitForSeconds(1.2f);
	}
	
	private IEnumerator TutorialBattle(GameObject attacker, GameObject defender, Vector3 direction, float time)
	{
		iTween.MoveBy(attacker, iTween.Hash("amount", direction * 0.3f, "time", time, "easetype", iTween.EaseType.attack));
		
		yield return new WaitForSeconds(time - 0.1f);
		
		iTween.MoveBy(defender, direction * 0.1f, 0.3f);
		
		yield return new WaitForSeconds(0.2f);
	}
	
	private IEnumerator RestOfTutorialBattle(GameObject attacker, GameObject defender, Vector3 direction, float time)
	{
		attacker.GetComponentInChildren<IfMiniCard>().Flash(IfMiniCard.FLASH_COLOR.WHITE);
		defender.GetComponentInChildren<IfMiniCard>().Flash(IfMiniCard.FLASH_COLOR.WHITE);
		
		iTween.MoveBy(attacker, iTween.Hash("amount", -direction * 0.3f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuart));
		
		yield return new WaitForSeconds(0.1f);
		
		iTween.MoveBy(defender, -direction * 0.1f, 0.2f);
	}
	
	private void CreatureHealthChanged(Creature critter, int points)
	{
	}
	
	/// <summary>
	/// Reports the match start under one of two names; GameOver later ends a timed event under the
	/// same name, chosen by the same tutorial check.
	/// </summary>
	private void GameStartHandler()
	{
		if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.AI_STARTER)
		{
			EventReporter.ReportEvent("TUTORIAL_5_BATTLE_TIME", false, true);
		}
		else 
		{
			EventReporter.ReportEvent("MATCH_START", true, true);
		}
	}
	
	public Card AbilityCard { get { return abilityCard; } }
	
	/// <summary>
	/// Every assignment raises SelectedCardChangedEvent, even if the value is unchanged. The sound
	/// depends on the new value: clearing an existing selection plays DeselectUnit, a board mini
	/// card plays SelectUnit, any other card plays SelectCard, and assigning null over null is
	/// silent.
	/// </summary>
	private IfCard SelectedIfCard 
	{ 
	    get { return selectedIfCard; }
	    set 
	    {
	    		if (value == null && selectedIfCard != null)
	        {
	        		AudioManager.Instance.PlaySfx(SFX.DeselectUnit);
	        }
	        else if (value != null && value is IfMiniCard)
	        {
	        		AudioManager.Instance.PlaySfx(SFX.SelectUnit);
	        }
	        else if (value != null)
	        {
	        		AudioManager.Instance.PlaySfx(SFX.SelectCard);
	        }
	    		selectedIfCard = value;
	    		SelectedCardChangedEvent(selectedIfCard);
	    }
	}
	
	/// <summary>
	/// Serialized so the current mode shows in the inspector; writing UIMode rather than this field
	/// is what updates oldMode, the prompt and the UIModeChanged event.
	/// </summary>
	[SerializeField]
	private UI_MODE uiMode;
	/// <summary>
	/// The mode in force before the last real change; ReturnToPreviousMode goes back to it.
	/// </summary>
	private UI_MODE oldMode;
	private Card abilityCard;
	private bool ongoingFight;
	private bool ongoingAnimation;
	private MenuHandler menuHandler;
	private DateTime localTurnStartTime;
	private DateTime previousActionTime;
	private Card heroCard;
	private Card zoomedCard;
	
	/// <summary>
	/// oldMode changes only when the mode really changes, so assigning the current mode again
	/// re-runs the prompt and the event while keeping the earlier mode; UseAbility makes use of
	/// that.
	/// </summary>
	public UI_MODE UIMode
	{
		get { return uiMode; }
		private set 
		{
			if (uiMode != value)
			{
				oldMode = uiMode;
			}
			uiMode = value;
			
			// NORMAL ends any pending ability: its chosen sacrifice is dropped and abilityCard
			// cleared, so later taps are no longer read as targets.
			if (uiMode == UI_MODE.NORMAL) 
			{
				if (abilityCard != null)
				{
					abilityCard.Ability.chosenSacrifice = null;
				}
				abilityCard = null;
			}
			// Targeting modes show their prompt through DisplayMessage with true as second
			// argument; ABILITY_ACTIVATION and both hero selections share the resource prompt, and
			// any mode without a prompt sets the notifier to Autohide instead.
			if (uiMode == UI_MODE.ENEMY_CREATURE_SELECTION) 
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_EnemyUnit), true);
			}
			else if (uiMode == UI_MODE.FRIENDLY_CREATURE_SELECTION) 
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_FriendlyUnit), true);
			}
			else if (uiMode == UI_MODE.ABILITY_ACTIVATION) 
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_Resource), true);
			}
			else if (uiMode == UI_MODE.HERO_SELECTION) 
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_Resource), true);
			}
			else if (uiMode == UI_MODE.ENEMY_HERO_SELECTION) 
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_Resource), true);
			}
			else if (uiMode == UI_MODE.NEUTRAL_NODE_SELECTION) 
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_NeutralNode), true);
			}
			else if (uiMode == UI_MODE.FRIENDLY_NODE_SELECTION) 
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_FriendlyNode), true);
			}
			else if (uiMode == UI_MODE.ALL_FRIENDLY_NODES_SELECTION) 
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_AllFriendlyNodes), true);
			}
			else if (uiMode == UI_MODE.SACRIFICE_SELECTION) 
			{
				// Dereferences abilityCard, which SacrificeTargetingHandler stores before entering
				// this mode. The prompt is picked from the babaYagaHack flag, then the
				// move-to-adjacent ability, then the power-of-one target type, else the generic
				// sacrifice text.
				if (abilityCard.Ability.babaYagaHack)
				{
					mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Label_Skill_ConstructBrickWall_Instructions), true);
				}
				else if (abilityCard.Ability is Ability_MoveFriendlyUnitToAdjacentNode)
				{
					mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_SacrificeToMove), true);
				}
				else if (abilityCard.Ability.targetType == Ability.TARGET.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE)
				{
					mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_SacrificeToDoubleAttack), true);
				}
				else
				{
					mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_Sacrifice), true);
				}
			}
			else if (uiMode == UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION) 
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_SacrificeEmptyNode), true);
			}
			else if (uiMode == UI_MODE.ANY_FRIENDLY_CREATURE_NOT_ON_LOCATION || uiMode == UI_MODE.FRIENDLY_CREATURE_NO_SELF_NO_STRONGHOLD)
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_Activation_FriendlyUnit), true);
			}
			else if (uiMode == UI_MODE.ADJACENT_UNIT_NEXT_TO_FRIENDLY_UNIT)
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Target_Skill_AdjacentUnitNextToFriendlyUnit), true);
			}
			else if (uiMode == UI_MODE.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE_OR_LESS)
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Target_Skill_CreatureWithPowerOfOneOrLess), true);
			}
			else
			{
				mainNotifier.Autohide = true;
			}
			
			// Raised after the prompt so listeners get the final mode together with the one before
			// it.
			if (UIModeChanged != null)
				UIModeChanged(uiMode, oldMode);
		}
	}
	
	/// <summary>
	/// Returning to CARD_INSPECT re-runs SelectCard on the stored selection so inspector and mode
	/// are rebuilt; a selection that is not an IfMainGameCard becomes null there and SelectCard
	/// returns after resetting the idle timer.
	/// </summary>
	public void ReturnToPreviousMode()
	{
		UIMode = oldMode;
		if (UIMode == UI_MODE.CARD_INSPECT)
		{
			SelectCard(selectedIfCard as IfMainGameCard);
		}
	}
	
	/// <summary>
	/// Clearing the flag calls grid.ExecuteDelayed so work the grid held back during the fight is
	/// applied; setting false when already false calls it again.
	/// </summary>
	public bool OngoingFight
	{
		get { return ongoingFight; }
		set 
		{ 
			ongoingFight = value;
			if (!ongoingFight)
				grid.ExecuteDelayed();
		}
	}
	
	public bool OngoingAnimation
	{
		get { return ongoingAnimation; }
		set 
		{ 
			ongoingAnimation = value;
		}
	}
	
	public DateTime LocalTurnStartTime
	{
		get { return this.localTurnStartTime; }
		set { this.localTurnStartTime = value; }
	}
	
	public Card ZoomedCard { get { return (zoomedCard); } }
	
	/// <summary>
	/// Zooms the current selection; SelectedCard returns null when nothing is selected.
	/// </summary>
	public void OwnSelectedIconTapped()
	{

		ShowZoomedViewOf(SelectedCard());
	}
	
	/// <summary>
	/// While in ZOOMED_CARD_VIEW, AllowAIMove refuses AI moves and DelayForward holds back tutorial
	/// progress.
	/// </summary>
	public void ShowZoomedViewOf(Card card)
	{
		zoomedCard = (card);
		UIMode = UI_MODE.ZOOMED_CARD_VIEW;
	}
	
	/// <summary>
	/// The non-batched zoom holds back tutorial progress like the normal one but does not stop AI
	/// moves.
	/// </summary>
	public void ShowZoomedViewOfNonBatched(Card card)
	{
		zoomedCard = (card);
		UIMode = UI_MODE.ZOOMED_CARD_VIEW_NON_BATCHED;
	}
	
	/// <summary>
	/// Activation can itself change the mode through the targeting events; reassigning the current
	/// mode afterwards re-shows its prompt and raises UIModeChanged again without touching oldMode.
	/// </summary>
	public bool UseAbility(Card aCard)
	{
		bool returnValue = PlayController.Instance.ActivateAbility(Game.Instance.LocalPlayerID, aCard);
		UIMode = UIMode;
		return returnValue;
	}
	
	/// <summary>
	/// Raised when an activated ability still needs a target: the card is kept as abilityCard and
	/// its target type picks the selection mode, with some types sharing one mode
	/// (ANY_DAMAGED_CREATURE and ANY_CREATURE; ADJACENT_NODES and ANY_ADJACENT_NODE). abilityCard
	/// is stored before the switch, so an unmapped type throws with it already set.
	/// </summary>
	public void AbilityTargetingHandler(Card aCard)
	{
		abilityCard = aCard;
		switch (aCard.Ability.targetType)
		{
			case Ability.TARGET.ENEMY_CREATURE:
				UIMode = UI_MODE.ENEMY_CREATURE_SELECTION;
				break;
			case Ability.TARGET.ANY_DAMAGED_CREATURE:
				UIMode = UI_MODE.ANY_CREATURE_SELECTION;	
				break;
			case Ability.TARGET.FRIENDLY_CREATURE:
				UIMode = UI_MODE.FRIENDLY_CREATURE_SELECTION;
				break;
			case Ability.TARGET.SINGLE_ADJACENT_FRIENDLY:
				UIMode = UI_MODE.ADJACENT_FRIENDLY_SELECTION;
				break;
			case Ability.TARGET.SINGLE_ADJACENT_ENEMY:
				UIMode = UI_MODE.ADJACENT_ENEMY_SELECTION;
				break;
			case Ability.TARGET.ANY_ADJACENT_UNIT:
				UIMode = UI_MODE.ANY_ADJACENT_SELECTION;
				break;
			case Ability.TARGET.ADJACENT_NODES:
				UIMode = UI_MODE.ADJACENT_EMPTY_NODE;
				break;
			case Ability.TARGET.SINGLE_SACRIFICE_ADJACENT_NODE:
				UIMode = UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION;
				break;
			case Ability.TARGET.NEUTRAL_NODE:
				UIMode = UI_MODE.NEUTRAL_NODE_SELECTION;
				break;
			case Ability.TARGET.FRIENDLY_NODE:
				UIMode = UI_MODE.FRIENDLY_NODE_SELECTION;
				break;
			case Ability.TARGET.ANY_NODE:
				UIMode = UI_MODE.ANY_NODE_SELECTION;
				break;
			case Ability.TARGET.ANY_ADJACENT_NODE:
				UIMode = UI_MODE.ADJACENT_EMPTY_NODE;
				break;
			case Ability.TARGET.ANY_CREATURE:
				UIMode = UI_MODE.ANY_CREATURE_SELECTION;
				break;
			case Ability.TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD:
				UIMode = UI_MODE.ALL_FRIENDLY_NODES_SELECTION;
				break;
			case Ability.TARGET.ANY_FRIENDLY_CREATURE_NOT_ON_LOCATION:
				UIMode = UI_MODE.ANY_FRIENDLY_CREATURE_NOT_ON_LOCATION;
				break;
			case Ability.TARGET.ADJACENT_NODE_OR_ENEMY_CREATURE:
				UIMode = UI_MODE.ADJACENT_NODE_OR_ENEMY_CREATURE;
				break;
			case Ability.TARGET.ADJACENT_NODE_OR_ANY_CREATURE:
				UIMode = UI_MODE.ADJACENT_NODE_OR_ANY_CREATURE;
				break;
			case Ability.TARGET.ADJACENT_UNIT_NEXT_TO_FRIENDLY_UNIT:
				UIMode = UI_MODE.ADJACENT_UNIT_NEXT_TO_FRIENDLY_UNIT;
				break;
			case Ability.TARGET.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE_OR_LESS:
				UIMode = UI_MODE.ANY_ADJACENT_CREATURE_WITH_POWER_OF_ONE_OR_LESS;
				break;
			case Ability.TARGET.FRIENDLY_CREATURE_NO_SELF_NO_STRONGHOLD:
				UIMode = UI_MODE.FRIENDLY_CREATURE_NO_SELF_NO_STRONGHOLD;
				break;
			default:
				throw new NotImplementedException(aCard.Ability.targetType.ToString());
		}
	}
	
	/// <summary>
	/// Every sacrifice uses the same mode; the UIMode setter picks the prompt from the stored card,
	/// which is why abilityCard is set first.
	/// </summary>
	public void SacrificeTargetingHandler(Card aCard)
	{
		abilityCard = aCard;
		UIMode = UI_MODE.SACRIFICE_SELECTION;
	}
	
	/// <summary>
	/// Throws when nothing is selected; SelectedCard is the accessor that tolerates an empty
	/// selection.
	/// </summary>
	public GameObject SelectedCardGO()
	{
		return SelectedIfCard.gameObject;
	}
	
	public Card SelectedCard()
	{
		if (SelectedIfCard == null) return null;
		return SelectedIfCard.Card;
	}
	
	public Card HeroCard 
	{
		get { return heroCard; }
		set { heroCard = value; }
	}
	
	public bool AllowCardSelection
	{
		get { return allowCardSelection; }
		set { allowCardSelection = value; }
	}
	
	/// <summary>
	/// Handles a tap on any card, in hand or on the board. Checks run in a fixed order and the
	/// first match returns: discard pile browsing, sacrifice choice, Blazing Dragon deployment,
	/// pending ability target, enemy card, then the local player's own card. Null cards and taps
	/// while selection is disabled are dropped, but only after the idle timer was reset.
	/// </summary>
	public void SelectCard(IfMainGameCard ifCard)
	{
		ResetIdleTimer();
		if (ifCard == null)
			return;
		
		if (!allowCardSelection)
			return;
		
		IfMiniCard card = ifCard as IfMiniCard;
		
		Card domainCard = ifCard.Card;
				
		// In a discard view a discarded card is selected only if its owner matches the pile being
		// shown; other discarded cards are ignored, and non-discarded cards fall through to the
		// checks below.
		if (this.UIMode == UI_MODE.DISCARD_PILE && ifCard.IsDiscarded)
		{
			if (domainCard.Owner == Game.Instance.LocalPlayerID)
				SelectedIfCard = ifCard;
			return;
		}
		else if (this.UIMode == UI_MODE.ENEMY_DISCARD_PILE && ifCard.IsDiscarded)
		{
			if (domainCard.Owner != Game.Instance.LocalPlayerID)
				SelectedIfCard = ifCard;
			return;
		}
		else if (this.UIMode == UI_MODE.SACRIFICE_SELECTION && ifCard.GetType() == typeof(IfMiniCard))
		{
			bool selectionResult = false;
			if (card.IsValidAbilityTargetForMode(UIMode))
			{
				abilityCard.Ability.chosenSacrifice = domainCard;
				selectionResult = PlayController.Instance.ActivateAbility(Game.Instance.PlayerIDWithTurn, abilityCard);
			}
			if (selectionResult)
				UIMode = UI_MODE.NORMAL;
			return;
		}
		else if (this.uiMode == UI_MODE.UNIT_DEPLOY && ifCard.GetType() == typeof(IfMiniCard) && (SelectedIfCard.Card as Creature).deployment == Creature.DEPLOYMENT_STYLE.BLAZING_DRAGON && domainCard.Owner == SelectedIfCard.Card.Owner)
		{
			bool res = PlayCreatureTo((domainCard as Creature).HostNode);
			DeselectAll();
			return;
		}
		
		// With an ability pending, a board unit tap is either its target or a cancel. Abilities
		// that take a node or a creature are handed the unit's host node; all others get the
		// creature itself.
		if (abilityCard != null && ifCard.GetType() == typeof(IfMiniCard))
		{
			if (card.IsValidAbilityTargetForMode(uiMode))
			{
				if (abilityCard.Ability.targetType == Ability.TARGET.ADJACENT_NODE_OR_ENEMY_CREATURE || abilityCard.Ability.targetType == Ability.TARGET.ADJACENT_NODE_OR_ANY_CREATURE)
				{
					PlayController.Instance.ActivateAbilityWithTargetNode(Game.Instance.LocalPlayerID, abilityCard, (domainCard as Creature).HostNode);
				}
				else
				{
					PlayController.Instance.ActivateAbilityWithTargetCreature(Game.Instance.LocalPlayerID, abilityCard, domainCard as Creature);
				}
				UIMode = UI_MODE.NORMAL;
			}
			else
			{
				// An invalid target cancels the ability outright; DeselectAll has already switched
				// to NORMAL through the property, so the field write that follows raises no second
				// event.
				abilityCard.Ability.chosenSacrifice = null;
				abilityCard = null;
				DeselectAll();
				uiMode = UI_MODE.NORMAL;
			}
			return;
		}
		
		// An enemy unit tap is passed on to SelectNode as a choice of its node when the selected
		// card could enter that node; otherwise the enemy card is only opened in the inspector.
		if (domainCard.Owner != Game.Instance.LocalPlayerID)
		{
			if (Customization.CanEnterNode(this.SelectedCard() as Creature, (domainCard as Creature).HostNode))
			{
				SelectNode((domainCard as Creature).HostNode);
			}
			else
			{
				SelectedIfCard = ifCard;
				UIMode = UI_MODE.CARD_INSPECT;
				creatureInspector.BringIn(domainCard);
			}
			return;
		}
		
		// From here on the card belongs to the local player; it is selected even outside the local
		// turn, but actions are offered only during it.
		SelectedIfCard = ifCard;
		
		if (Game.Instance.LocalPlayerID == Game.Instance.PlayerIDWithTurn)
		{
			// A board unit opens the inspector; a hand creature enters UNIT_DEPLOY, where the next
			// node tap goes through SelectNode to PlayCreatureTo.
			if (ifCard is IfMiniCard)
			{
				UIMode = UI_MODE.CARD_INSPECT;
				creatureInspector.BringIn(domainCard);
			}
			else if (domainCard is Creature)
			{
				UIMode = UI_MODE.UNIT_DEPLOY;
			}
			else if (domainCard is Spell)
			{
				// Unplayable spells put the mode back to NORMAL. Spells needing a target or
				// sacrifice are activated at once so the ability raises its targeting event, which
				// sets abilityCard and the mode; returning here keeps that abilityCard from being
				// cleared below.
				if ( ! Customization.CanHandCardBePlayed(Game.Instance, domainCard, domainCard.Owner))
				{
					UIMode = UI_MODE.NORMAL;
				}
				else 
				{
					if (domainCard.Ability.RequiresTargeting() || domainCard.Ability.requiresSacrifice)
					{
						PlayController.Instance.ActivateAbility(domainCard.Owner, domainCard);
						return;
					}
					else if (domainCard.Ability.TargetsPlayer() != null)
					{
						// A spell aimed at a player waits in ABILITY_ACTIVATION until
						// LocalAbilityClick confirms it.
						UIMode = UI_MODE.ABILITY_ACTIVATION;
					}
				}
			}
		}
		
		// Any path reaching here drops a leftover pending ability.
		abilityCard = null;
	}
	
	/// <summary>
	/// Returns true when the tap was used. Node-target abilities accept any node except a
	/// Stronghold, and ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD accepts strongholds too. Any other
	/// pending ability is cancelled unless the mode is CARD_INSPECT; otherwise the tap tries to
	/// play the selected creature onto the node. The selection is cleared on every path.
	/// </summary>
	public bool SelectNode(Node node)
	{
		ResetIdleTimer();
		
		if (abilityCard != null && ! (node is Stronghold))
		{
			if (abilityCard.Ability.targetType == Ability.TARGET.FRIENDLY_NODE 
				|| abilityCard.Ability.targetType == Ability.TARGET.NEUTRAL_NODE
				|| abilityCard.Ability.targetType == Ability.TARGET.ENEMY_NODE
				|| abilityCard.Ability.targetType == Ability.TARGET.ANY_NODE
				|| abilityCard.Ability.targetType == Ability.TARGET.SINGLE_SACRIFICE_ADJACENT_NODE 
				|| abilityCard.Ability.targetType == Ability.TARGET.ANY_ADJACENT_NODE
				|| abilityCard.Ability.targetType == Ability.TARGET.ADJACENT_NODE_OR_ENEMY_CREATURE
				|| abilityCard.Ability.targetType == Ability.TARGET.ADJACENT_NODE_OR_ANY_CREATURE)
			{
				PlayController.Instance.ActivateAbilityWithTargetNode(Game.Instance.LocalPlayerID, abilityCard, node);
				DeselectAll();
				return true;
			}
		}
		
		if (abilityCard != null && abilityCard.Ability.targetType == Ability.TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD)
		{
			PlayController.Instance.ActivateAbilityWithTargetNode(Game.Instance.LocalPlayerID, abilityCard, node);
			DeselectAll();
			return true;
		}
		
		// An ability of any other target type cannot use a node, so outside card inspection the
		// tap cancels it.
		if (abilityCard != null && uiMode != UI_MODE.CARD_INSPECT)
		{
			DeselectAll();
			return false;
		}
		
		bool res = PlayCreatureTo(node);
		
		DeselectAll();
		return res;
	}
	
	/// <summary>
	/// Texts over 50 characters are cut at the last space, period, comma or colon at index 50 or
	/// below, then "..." is added. For a 70-character text whose last such character at or before
	/// index 50 is a space at 44, the result is its first 44 characters plus "...". Index 0 is
	/// never checked, so a text with no break among indices 1 to 50 becomes just "...".
	/// </summary>
	private string AbbreviateDescription(string ability)
	{
		if (ability.Length > 50)
		{
			int cutAt = 0;
			for (int i = 50; i > 0; i--)
			{
				char c = ability[i];
				if (c == ' ' || c == '.' || c == ',' || c == ':')
				{
					cutAt = i;
					break;
				}
			}
			ability = ability.Substring(0, cutAt) + "...";
		}
		return ability;
	}
	
	/// <summary>
	/// Announces only deployments by a non-local player, so in hotseat nothing is shown; the card's
	/// ability text, if any, follows on a new line in abbreviated form.
	/// </summary>
	public void CreatureDeployed(Player.PLAYER_ID playerID, Card card)
	{
		Debug.Log("Creature deployed");
		if (!IsLocalPlayer(playerID))
		{
			string notification = Translations.GetString(Translations.ID.InGameNotification_EnemyHasDeployedInfo, Translations.GetString(card.NameKey));
			string abilityDescription = card.GetAbilityDescriptions();
			if (abilityDescription != null && !abilityDescription.Equals(""))
			{
				notification += "\n" + AbbreviateDescription(abilityDescription);
			}
			
			mainNotifier.DisplayMessage(notification);
		}
	}
	
	/// <summary>
	/// Only a selected creature that is not lying in a discard pile can be played; a successful
	/// play returns the mode to NORMAL and a failed one leaves the mode unchanged.
	/// </summary>
	public bool PlayCreatureTo(Node node)
	{
		bool result = false;
		if (this.SelectedIfCard != null && this.SelectedCard() is Creature)
		{
			if (this.SelectedIfCard is IfMainGameCard && (this.SelectedIfCard as IfMainGameCard).IsDiscarded)
				return false;
			
			bool unitWasDeployed;
			result = PlayController.Instance.PlayCard(Game.Instance.LocalPlayerID, this.SelectedIfCard.Card, node, out unitWasDeployed);
			if (result)
			{
				Debug.Log("Play card");
				UIMode = UI_MODE.NORMAL;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Listeners get the selection event first, then UIModeChanged with NORMAL; that setter already
	/// drops the chosen sacrifice and clears abilityCard, which is cleared once more at the end.
	/// </summary>
	public void DeselectAll()
	{
		SelectedIfCard = null;
		heroCard = null;
		UIMode = UI_MODE.NORMAL;
		abilityCard = null;
	}
	
	/// <summary>
	/// In a tutorial the end-turn highlight particles are removed once the turn has been ended.
	/// </summary>
	public void EndTurn()
	{
		ResetIdleTimer();
		PlayController.Instance.EndTurn(Game.Instance.LocalPlayerID, false);
		if (TutorialManager.GameStarted)
		{
			HideTutorialParticlesHandler(TutorialParticles.PARTICLE.END_TURN);
		}
	}
	
	/// <summary>
	/// Covers the AI's whole turn: after any fight and a 1 s pause it asks for a move only when the
	/// AI reports one ready and AllowAIMove permits, then waits 0.5 s and re-registers handlers in
	/// AI mode before MakeMove. dontUpdate is false during a move and true between moves. The loop
	/// ends when MakeMove returns true or the game is over, and in both cases the opposing player's
	/// turn is ended afterwards.
	/// </summary>
	private IEnumerator AImovePoller()
	{
		AIOpponent ai = AIOpponent.Instance;
		bool done = false;
		while (!done)
		{
			// poll every second until it is possible.
			while (OngoingFight)
			{
				yield return new WaitForSeconds(1f);
			}
			yield return new WaitForSeconds(1f);
			
			if (AIOpponent.Instance.IsAIMoveReady() && AllowAIMove())
			{
				dontUpdate = false;
				yield return new WaitForSeconds(0.5f);
				this.RegisterEventHandlers(true);
				done = ai.MakeMove();
				if (Game.Instance.IsGameOver)
				{
					break;
				}
				if (!done) dontUpdate = true;
			}
		}
		PlayController.Instance.EndTurn(Game.Instance.OpposingPlayer.PlayerID, false);
	}
	
	/// <summary>
	/// Set true when an AI or tutorial opponent turn starts and between its moves, false just
	/// before each move.
	/// </summary>
	public bool dontUpdate = false;
	public bool continueTutorial = false;
	private IfCard selectedIfCard;
	private SelectionHandler cardSelector;
	
	/// <summary>
	/// Like AImovePoller, but asks the scripted opponent for a move on every pass with no readiness
	/// or pause check, and after a move waits while the opponent's tutorial text is showing;
	/// NextTutorialTurnPart clears that flag.
	/// </summary>
	private IEnumerator TutorialPoller()
	{
		bool done = false;
		while (!done)
		{
			// poll every second until it is possible.
			while (OngoingFight)
			{
				yield return new WaitForSeconds(1f);
			}
			yield return new WaitForSeconds(1f);
				
			dontUpdate = false;
			yield return new WaitForSeconds(0.5f);
			this.RegisterEventHandlers(true);
			done = TutorialOpponent.Instance.MakeMove();
			if (Game.Instance.IsGameOver)
			{
				break;
			}
			if (!done) dontUpdate = true;
			if (TutorialOpponent.Instance.showTutorialText)
			{
				TutorialUIController.Instance.SetTutorialUI();

				while (TutorialOpponent.Instance.showTutorialText)
					yield return new WaitForSeconds(0.2f);
			}
		}
		
		// After the opponent's last move, the listed tutorial turns leave its turn open for the
		// tutorial UI to continue; every other case ends it after the 2 s pause.
		yield return new WaitForSeconds(2.0f);
			
		if (!TutorialManager.Instance.IsOneOfTheFirstThreeTutorials)
			PlayController.Instance.EndTurn(Game.Instance.OpposingPlayer.PlayerID, false);
		else 
		{
			if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_3 &&
				(Game.Instance.TurnNumber == 2 || Game.Instance.TurnNumber == 6))
			{	
				// Don't end turn... 
				// Proceed in UI
			}
			else if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1 &&
				(Game.Instance.TurnNumber == 2 || Game.Instance.TurnNumber == 4))
			{	
				// Don't end turn... 
				// Proceed in UI
			}
			else if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_2 &&
				(Game.Instance.TurnNumber == 2 || Game.Instance.TurnNumber == 4 || Game.Instance.TurnNumber == 8))
			{	
				// Don't end turn... 
				// Proceed in UI
			}
			else
				PlayController.Instance.EndTurn(Game.Instance.OpposingPlayer.PlayerID, false);
		}
	}
	
	/// <summary>
	/// AI moves wait while the pause menu is open or a card is zoomed with the batched view.
	/// </summary>
	private bool AllowAIMove()
	{
		bool result = true;
		if (isPauseMenuOpen || this.UIMode == UI_MODE.ZOOMED_CARD_VIEW)
		{
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Only opens the confirmation popup; ForfeitConfirmation acts on the answer. Tutorial games
	/// get quit-tutorial texts and buttons instead.
	/// </summary>
	public void Forfeit()
	{
		EventReporter.ReportEvent("INGAME_MENU_PRESS_FORFEIT", true);
		SimplePopup popup = SimplePopup._PopupSmall();
		if (TutorialManager.GameStarted)
		{
			popup.Initialize(ForfeitConfirmation, string.Empty, Translations.GetString(Translations.ID.Message_Confirm_Forfeit_Tutorial).ToUpper() 
									+ "\n" + Translations.GetString(Translations.ID.Message_QuitTutorial_TutorialSkipHint), 
									true, -49,
									true, Translations.GetString(Translations.ID.Button_YesQuitTutorial),
									true, Translations.GetString(Translations.ID.Button_NoQuitTutorial),
									false, true);		
		}
		else
		{
			popup.Initialize(ForfeitConfirmation, string.Empty, Translations.GetString(Translations.ID.GameResult_Forfeit).ToUpper() + "\n" + Translations.GetString(Translations.ID.Message_Confirm_Forfeit),
		                                 true, -49,
										 true, Translations.GetString(Translations.ID.GameResult_Forfeit),
										 true, Translations.GetString(Translations.ID.Button_DontSurrender),
										 false, true);
		}
	}
	
	/// <summary>
	/// isPauseMenuOpen is cleared whether or not the player confirmed. In a tutorial, forfeiting
	/// also marks the tutorial skipped and fires TutorialGame on the state machine; otherwise the
	/// game menu is closed first and the confirmation reported.
	/// </summary>
	private void ForfeitConfirmation(bool forfeit)
	{
		if (forfeit)
		{
			if (!TutorialManager.GameStarted)
			{
				menuHandler.Uninitialize(false);
				PlayController.Instance.Forfeit(Game.Instance.LocalPlayerID);
				EventReporter.ReportEvent("INGAME_MENU_FORFEIT_CONFIRMED", true);
			}
			else
			{
				PlayController.Instance.Forfeit(Game.Instance.LocalPlayerID);
				TutorialManager.Instance.UserSkippedTutorial();
				StateMachine.Trigger(SM_EVENTS.TutorialGame);
			}
		}
		isPauseMenuOpen = false;
	}
	
	/// <summary>
	/// Ignored after game over. On the local turn both timer timestamps restart, the mode passes
	/// through LOCAL_TURN into NORMAL so listeners see the turn start and oldMode ends as
	/// LOCAL_TURN, and TurnStartAnimation locks input briefly. On the opponent's turn a notice
	/// appears, the end-turn button is disabled outside hotseat, and AI or tutorial games start the
	/// matching poller.
	/// </summary>
	public void TurnChangedHandler(Player.PLAYER_ID playerID)
	{	
		if (Game.Instance.IsGameOver)
			return;
		
		if (playerID == Game.Instance.LocalPlayerID)
		{
			this.localTurnStartTime = DateTime.Now;
			this.previousActionTime = DateTime.Now;
	
			UIMode = UI_MODE.LOCAL_TURN;
			UIMode = UI_MODE.NORMAL;

			if (Game.Instance.Type != Game.GameType.LOCAL_HOTSEAT)
				endturnButton.controlIsEnabled = true;
			
			StartCoroutine(TurnStartAnimation());
		}
		else // Opponent's turn
		{
			UIMode = UI_MODE.OPPONENTS_TURN;
			mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.Message_OpponentTurn));

			if (Game.Instance.Type != Game.GameType.LOCAL_HOTSEAT)
				endturnButton.controlIsEnabled = false;
			
			if (Game.Instance.Type == Game.GameType.LOCAL_AI)
			{
				dontUpdate = true;
				AIOpponent.Instance.BeginTurn();
				StartCoroutine(AImovePoller());
			}
			
			if (Game.Instance.Type == Game.GameType.TUTORIAL)
			{
				dontUpdate = true;
				// The first three tutorials use the scripted tutorial opponent; later tutorials
				// play against the regular AI.
				if (TutorialManager.Instance.IsOneOfTheFirstThreeTutorials)
				{
					TutorialOpponent.Instance.BeginTurn();
					StartCoroutine(TutorialPoller());
				}
				else 
				{
					AIOpponent.Instance.BeginTurn();
					StartCoroutine(AImovePoller());
				}
			}
			
		}
	}
	
	/// <summary>
	/// Locks input for about one second of frame time at the start of the local turn; in the listed
	/// tutorial UI states input is unlocked at once instead.
	/// </summary>
	private IEnumerator TurnStartAnimation()
	{
		UIManager.instance.LockInput();
		
		float time = 0;
		if (UIManager.instance.GetCurrentState().name == "TutorialSpecialUnits_10"
		    || UIManager.instance.GetCurrentState().name == "TutorialStrongholds_10"
		    || UIManager.instance.GetCurrentState().name == "TutorialStrongholds_12"
		    || UIManager.instance.GetCurrentState().name == "TutorialSpecialUnits_12"
		    || UIManager.instance.GetCurrentState().name == "TutorialSpecialUnits_13"
		    || UIManager.instance.GetCurrentState().name == "TutorialStrongholds_13")
		{
			UIManager.instance.UnlockInput();
			yield return null;
		}
		else
		{
			// Counts Time.deltaTime per frame, so the lock lasts one second of game time rather
			// than a fixed number of frames.
			while (time < 1.0f)
			{
				time += Time.deltaTime;
				yield return true;
			}
			
			UIManager.instance.UnlockInput();
		}
	}
	
	/// <summary>
	/// Ends the analytics timed event, fires the quest trigger, records the result by game type and
	/// enters GAME_OVER. Non-campaign AI games hand the GAME_OVER switch to the server reply
	/// instead.
	/// </summary>
	public void GameOver(Player.PLAYER_ID winner, Game.VictoryType vt, Game.GameType gt)
	{
		if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.AI_STARTER)
		{
			EventReporter.EndTimedEvent("TUTORIAL_5_BATTLE_TIME");
		}
		else 
		{
			EventReporter.EndTimedEvent("MATCH_START");
		}
		
		bool localPlayerWon = winner == Game.Instance.LocalPlayerID;
		
		// Read here because every XP call below takes the opponent level.
		int lev = MainSupport.opponentLevel;
		QuestManager.Instance.Trigger(QuestManager.Triggers.GAME_OVER, localPlayerWon, Game.Instance, vt);
		
		if (Game.Instance.Type == Game.GameType.LOCAL_AI)
		{
			// A started single-player game only records the result here and then falls through to
			// the common ending below.
			if (SinglePlayerGame.gameStarted)
			{
				SinglePlayerGame.Instance.SetResult(localPlayerWon, vt == Game.VictoryType.Forfeit);
			}
			else
			{
				// Other AI matches report to the server and return; GAME_OVER is entered by
				// FinishedAIMatchReply, and Invoke by name calls it after 5 s if no reply has
				// come. This path skips the menu uninitialize below.
				WinnerInfo wi = WinnerInfo.Unknown;
				if (winner == Game.Instance.LocalPlayerID)
					wi = WinnerInfo.Self;
				else
					wi = WinnerInfo.Opponent;
				XPManager.Instance.FinishedOnlineMatch(lev, localPlayerWon, vt);
				MessageCreator._FinishedAIMatchMessage(FinishedAIMatchReply, wi);
				Invoke("FinishedAIMatchReply", 5f);
				return;
			}
		}
		else if (Game.Instance.Type == Game.GameType.REMOTE)
		{
			XPManager.Instance.FinishedOnlineMatch(lev, localPlayerWon, vt);
		}
		else if (Game.Instance.Type == Game.GameType.FRIEND_MATCH)
		{
			XPManager.Instance.FinishedFriendMatch(lev, localPlayerWon, vt);
		}
		
		menuHandler.Uninitialize(false);

		UIMode = UI_MODE.GAME_OVER;
	}
	
	/// <summary>
	/// Parameterless form for Invoke, which calls methods by name and cannot pass arguments.
	/// </summary>
	private void FinishedAIMatchReply()
	{
		this.FinishedAIMatchReply(null);
	}
	
	/// <summary>
	/// Cancels the pending 5 s fallback, so a reply that arrives first keeps it from running as
	/// well.
	/// </summary>
	private void FinishedAIMatchReply(string error)
	{
		CancelInvoke("FinishedAIMatchReply");
		UIMode = UI_MODE.GAME_OVER;
	}
	
	/// <summary>
	/// Shakes the acting creature's board card, clears the selection for local activations or
	/// announces opponent ones, and plays a sound by card kind; opponent spells and heroes are also
	/// shown zoomed.
	/// </summary>
	public void AbilityActivatedHandler(Card card, Player.PLAYER_ID playerID)
	{
		GameObject creature = null;
		if (card is Creature)
		{
			// Errors during the lookup are swallowed and leave creature null, so only the shake is
			// lost.
			try
			{
				IfMiniCard miniCard = grid.GetMiniCardWithID(card.CardID);
				if (miniCard != null)
				{
					creature = miniCard.gameObject;
					// A card already carrying an iTween component is mid-animation and is left
					// unshaken.
					if (creature.GetComponent<iTween>() != null)
						creature = null;
				}
				else
					creature = null;
			}
			catch {}
		}
		
		// Local activations clear the selection; opponent activations that have an ability are
		// announced with the card name and an abbreviated description.
		if (IsLocalPlayer(playerID))
		{
			DeselectAll();
		}
		else
		{
			if (card.Ability != null)
			{
				mainNotifier.DisplayMessage(Translations.GetString(Translations.ID.InGameNotification_EnemyUsedCardAbility) 
				                            + " " + Translations.GetString(card.NameKey) + ":\n" + AbbreviateDescription(Translations.GetString(card.Ability.descriptionKey)));
			}
		}
		
		if (creature != null)
		{
			iTween.ShakePosition(creature, shakeAmount, 1.0f);
		}
		
		if (card is Spell || card is Hero)
		{
			AudioManager.Instance.PlaySfx(SFX.PlayActionCard);
			// Compared directly with LocalPlayerID rather than through IsLocalPlayer, so in
			// hotseat cards of the non-local ID also open the zoomed view marked as opponent-used.
			if (playerID != Game.Instance.LocalPlayerID)
			{
				ZoomedCardView.Instance.SetOpponentUsed(true);
				zoomedCard = card;
				UIMode = UI_MODE.ZOOMED_CARD_VIEW;
			}
		}
		else if (card is Creature)
		{
			AudioManager.Instance.PlaySfx(SFX.UseAbility);
		}
	}
	
	/// <summary>
	/// Plays a conquest sound only when a unit able to conquer enters a node whose previous owner
	/// differs from the unit's owner; the two enums are compared by numeric value. Normal nodes get
	/// ConquerEmpty, strongholds and every other type ConquerLocation.
	/// </summary>
	private void HandleUnitMovedToNode(Creature critter, Node node, Node.NodeOwner prevOwner)
	{
		if ((int)critter.Owner == (int)prevOwner)
			return;
		
		if (critter.GetActiveStats().canConquer != true)
			return;
		
		NodeStats stats = node.GetActiveStats();
		if (stats.type == NodeStats.NODE_TYPE.STRONGHOLD)
		{
			AudioManager.Instance.PlaySfx(SFX.ConquerLocation);
		}
		else if (stats.type == NodeStats.NODE_TYPE.NORMAL)
		{
			AudioManager.Instance.PlaySfx(SFX.ConquerEmpty);
		}
		else 
		{
			AudioManager.Instance.PlaySfx(SFX.ConquerLocation);
		}
	}
	
	/// <summary>
	/// Clears the selection and shows the local hero in the inspector; in hotseat the hero shown is
	/// P1's.
	/// </summary>
	public void LocalHeroClick()
	{
		DeselectAll();
		HeroCard = Game.Instance.LocalPlayer.HeroCard;
		SelectedIfCard = null;
		
		if (Game.Instance.Type == Game.GameType.LOCAL_HOTSEAT)
		{
			HeroCard = Game.Instance.PlayerWithID(Player.PLAYER_ID.P1).HeroCard;
		}
	
		if (this.UIMode == UI_MODE.HERO_SELECTION)
		{
			PlayController.Instance.ActivateAbility(Game.Instance.LocalPlayerID, SelectedCard());
			UIMode = UI_MODE.NORMAL;
		}
		else
		{
			UIMode = UI_MODE.CARD_INSPECT;
			creatureInspector.BringIn(HeroCard);
		}
		
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
	
	/// <summary>
	/// Works as confirm or cancel, trying in order: confirm a player-targeted ability, use the
	/// inspected hero's ability when no card is selected, use the inspected card's ability when
	/// allowed, and cancel in the listed selection modes. Only the steps that return skip the
	/// button sound.
	/// </summary>
	public void LocalAbilityClick()
	{
		if (this.UIMode == UI_MODE.ABILITY_ACTIVATION)
		{
			PlayController.Instance.ActivateAbility(Game.Instance.LocalPlayerID, SelectedCard());
			UIMode = UI_MODE.NORMAL;
		}
		
		if (UIMode == UI_MODE.CARD_INSPECT && SelectedCard() == null)
		{	
			HeroCard = Game.Instance.LocalPlayer.HeroCard;
			
			if (Game.Instance.Type == Game.GameType.LOCAL_HOTSEAT)
			{
				HeroCard = Game.Instance.PlayerWithID(Player.PLAYER_ID.P1).HeroCard;
			}
			// check if anything is selected and if it can be used... otherwise it will open the hero card if possible
			if (HeroCard != null && HeroCard.Ability != null)
			{
				if (UseAbility(HeroCard))
					UIMode = UI_MODE.NORMAL;
				
				return;
			}
		}
		
		if (SelectedCard() != null)
		{
			// Both branches call UseAbility the same way; an ability that needs a target switches
			// the mode itself through the targeting event.
			if (UIMode == UI_MODE.CARD_INSPECT && Customization.CanActivateAbility(Game.Instance, Game.Instance.LocalPlayerID, SelectedCard())
				&& SelectedCard().Ability.RequiresTargeting())
			{
				UseAbility(SelectedCard());
				return;
			}
			else if (UIMode == UI_MODE.CARD_INSPECT && Customization.CanActivateAbility(Game.Instance, Game.Instance.LocalPlayerID, SelectedCard())
					&& ! SelectedCard().Ability.RequiresTargeting() )
			{
				UseAbility(SelectedCard());
				return;
			}
		}
		if (UIMode == UI_MODE.ENEMY_CREATURE_SELECTION || UIMode == UI_MODE.FRIENDLY_CREATURE_SELECTION || UIMode == UI_MODE.SACRIFICE_SELECTION
			|| UIMode == UI_MODE.ANY_CREATURE_SELECTION || UIMode == UI_MODE.ANY_ADJACENT_SELECTION || UIMode == UI_MODE.ADJACENT_ENEMY_SELECTION
			|| UIMode == UI_MODE.ADJACENT_FRIENDLY_SELECTION || UIMode == UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION || UIMode == UI_MODE.ANY_NODE_SELECTION
			|| UIMode == UI_MODE.NEUTRAL_NODE_SELECTION)
		{
			DeselectAll();
			return;
		}
		
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
	
	/// <summary>
	/// Tapping again while the opponent hero is already shown does nothing; otherwise the selection
	/// is cleared and the hero, P2's in hotseat, is opened in the inspector.
	/// </summary>
	public void OpponentHeroClick()
	{
		if (HeroCard == Game.Instance.OpposingPlayer.HeroCard)
			return;
			
		DeselectAll();
		HeroCard = Game.Instance.OpposingPlayer.HeroCard;
		if (Game.Instance.Type == Game.GameType.LOCAL_HOTSEAT)
		{
			HeroCard = Game.Instance.PlayerWithID(Player.PLAYER_ID.P2).HeroCard;
		}
		
		SelectedIfCard = null;
		UIMode = UI_MODE.CARD_INSPECT;
		creatureInspector.BringIn(heroCard);
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
	
	/// <summary>
	/// This and the other bar clicks show a tip at a fixed world position, and play the button
	/// sound, only when the saved setting allows tips.
	/// </summary>
	public void BarResourceClick()
	{
		if (SaveManager.GetShowTips())
		{
			Tip._CreateTip(Tip.TIP_ID.RESOURCES_PLAYER, new Vector3(-0.6530401f, -10.13728f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	public void BarDominationClick()
	{
		if (SaveManager.GetShowTips())
		{
			Tip._CreateTip(Tip.TIP_ID.DOMINATION_PLAYER, new Vector3(2.459634f, -10.13728f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	public void BarDeckClick()
	{
		if (SaveManager.GetShowTips())
		{
			Tip._CreateTip(Tip.TIP_ID.DECK_PLAYER, new Vector3(5.571247f, -10.13728f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
			
	/// <summary>
	/// Tells taps from holds: a release within 1 s of the press opens the pile, holding past 1 s
	/// shows a help tip instead, and moving off the button cancels.
	/// </summary>
	public void BarGraveyardInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			this.graveyardPress = Time.time;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
		{
			this.graveyardPress = float.MaxValue;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
		{
			// After a hold over 1 s the tip appears once; setting graveyardPress to float.MaxValue
			// stops it repeating and makes the following release count as negative. The != 0 test
			// skips events before any press.
			if ( (Time.time - this.graveyardPress > 1f) && this.graveyardPress != 0f && SaveManager.GetShowTips())
			{
				this.graveyardPress = float.MaxValue;
				Tip.TIP_ID helpId = Tip.TIP_ID.DISCARD_PLAYER;
				if (ptr.targetObj.Data.Equals("opponent"))
				{
					helpId = Tip.TIP_ID.DISCARD_OPPONENT;

				}
				Tip._CreateTip(helpId, ptr.targetObj.gameObject.transform.position);
				return;
			}
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
		{
			// Only a release within 1 s of the press opens the pile view; after a cancel or a
			// shown tip, holding is negative and nothing opens. E.g. a press at 10.0 and release
			// at 10.4 gives 0.4 and opens the pile.
			float holding = Time.time - this.graveyardPress;
			this.graveyardPress = float.MaxValue;
			if (holding <= 1f && holding >= 0)
			{
				if (ptr.targetObj.Data.Equals("player"))
				{
					this.BarGraveyardClick(2);
				}
				else
				{
					this.BarEnemyGraveyardClick(2);
				}
			}
		}
	}	
	
	/// <summary>
	/// 1 zooms the card at index 0 of the local graveyard, if there is one; 2 enters DISCARD_PILE
	/// and clears the selection, after which SelectCard accepts only the player's own discarded
	/// cards. Any value plays the button sound.
	/// </summary>
	public void BarGraveyardClick(int tapOrHold)
	{
		if (tapOrHold == 1)
		{
			Player player = Game.Instance.LocalPlayer;
			int howManyInPile = player.Graveyard.cards.Count;
			Card card = null;
			if (howManyInPile > 0)
			{
				card = player.Graveyard.cards[ 0 ];
			}
			if (card != null)
			{
				ShowZoomedViewOfNonBatched(card);
			}
		}
		else if (tapOrHold == 2)
		{
			UIMode = UI_MODE.DISCARD_PILE;
			SelectedIfCard = null;
		}
		
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
	
	public void OpponentBarResourceClick()
	{
		if (SaveManager.GetShowTips())
		{
			Tip._CreateTip(Tip.TIP_ID.RESOURCES_OPPONENT, new Vector3(-0.5926027f, 17.95774f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	public void OpponentBarDominationClick()
	{
		if (SaveManager.GetShowTips())
		{
			Tip._CreateTip(Tip.TIP_ID.DOMINATION_OPPONENT, new Vector3(2.513075f, 17.95774f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	public void OpponentBarDeckClick()
	{
		if (SaveManager.GetShowTips())
		{
			Tip._CreateTip(Tip.TIP_ID.DECK_OPPONENT, new Vector3(5.557523f, 17.95774f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	/// <summary>
	/// Same as BarGraveyardClick for the opponent's pile, except that mode 2 keeps the current
	/// selection.
	/// </summary>
	public void BarEnemyGraveyardClick(int tapOrHold)
	{
		if (tapOrHold == 1)
		{
			Player player = Game.Instance.OpposingPlayer;
			int howManyInPile = player.Graveyard.cards.Count;
			Card card = null;
			if (howManyInPile > 0)
			{
				card = player.Graveyard.cards[ 0 ];
			}
			if (card != null)
			{
				ShowZoomedViewOfNonBatched(card);
			}
		}
		else if (tapOrHold == 2)
		{
			UIMode = UI_MODE.ENEMY_DISCARD_PILE;
		}

		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
	
	/// <summary>
	/// Sets the pause flag that AllowAIMove reads before opening the menu.
	/// </summary>
	public void MenuClick()
	{
		Debug.Log("menuclick: isPauseMenuOpen: "+isPauseMenuOpen);
		
		isPauseMenuOpen = true;
		menuHandler.InitializeState(MenuHandler.GAMEMENU_STATES.PAUSEMENU);

		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
	
	/// <summary>
	/// A result screen is dismissed first; while TurnNumber is 0 the pause menu neither opens nor
	/// closes; otherwise isPauseMenuOpen decides between opening and dismissing.
	/// </summary>
	public void ToggleMenu()
	{
		Debug.Log("toggle: isPauseMenuOpen: "+isPauseMenuOpen);
		
		if (menuHandler.CurrentState == MenuHandler.GAMEMENU_STATES.RESULT)
		{
			menuHandler.Dismiss();
		}
		else if (Game.Instance.TurnNumber == 0)
		{
			return;
		}
		else 
		{
			if (!isPauseMenuOpen)
				MenuClick();
			else
				DismissMenu();
		}
	}
	
	/// <summary>
	/// Labels follow the AudioManager state, but in local AI games the music button is disabled,
	/// greyed and labelled off whatever the setting is.
	/// </summary>
	private void UpdateMenuToggles()
	{
		if (AudioManager.Instance.IsSoundEnabled())
		{
			soundToggleButton.Text = Translations.GetString(Translations.ID.Sound_On);
		}
		else
		{
			soundToggleButton.Text = Translations.GetString(Translations.ID.Sound_Off);
		}

		if (AudioManager.Instance.IsMusicEnabled())
		{
			musicToggleButton.Text = Translations.GetString(Translations.ID.Music_On);
		}
		else
		{
			musicToggleButton.Text = Translations.GetString(Translations.ID.Music_Off);
		}
		
		if (Game.Instance != null && Game.Instance.Type == Game.GameType.LOCAL_AI)
		{
			musicToggleButton.controlIsEnabled = false;
			musicToggleButton.Text = Translations.GetString(Translations.ID.Music_Off);
			musicToggleButton.spriteText.SetColor(Color.grey);
		}
		else 
		{
			musicToggleButton.controlIsEnabled = true;
			musicToggleButton.spriteText.SetColor(Color.white);
		}
	}
	
	public void DismissMenu()
	{
		this.menuHandler.Dismiss();
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		isPauseMenuOpen = false;
	}

	public void SoundToggleClick()
	{
		AudioManager.Instance.ToggleSfx();

		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		UpdateMenuToggles();
	}

	public void MusicToggleClick()
	{
		AudioManager.Instance.ToggleMusic();
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		UpdateMenuToggles();
	}
	
	/// <summary>
	/// This and the other tutorial accessors read objects that Start creates only when a tutorial
	/// is running; outside one they throw.
	/// </summary>
	public TutorialBird TutorialBird
	{
		get { return tutBird.GetComponentInChildren<TutorialBird>(); }
	}
	
	public TutorialArrow TutorialArrow
	{
		get { return arrow.GetComponentInChildren<TutorialArrow>(); }
	}
	
	public TutorialArrowBig TutorialArrowBig
	{
		get { return bigArrow.GetComponentInChildren<TutorialArrowBig>(); }
	}
	
	public TutorialCardStats TutorialCardstats
	{
		get { return (tutorialCardStatsInstance.GetComponent<TutorialCardStats>()); }
	}
	
	public GameObject TutorialClickDisabler
	{
		get { return tutorialClickDisabler; }
	}
	
	/// <summary>
	/// Looked up on the enemy card cover's blinkingtext child on every access.
	/// </summary>
	public BlinkingText BlinkingText
	{
		get { return(enemyCardCover.transform.FindChild("blinkingtext").GetComponentInChildren<BlinkingText>()); }
	}
	
	public void NextTutorialDelay()
	{
		StartCoroutine(nextStepAfterDelay());
	}
	
	private IEnumerator nextStepAfterDelay()
	{
		yield return new WaitForSeconds(1f);
		NextTutorialTurnPart();
	}
	
	/// <summary>
	/// Does nothing unless the tutorial waits for user input, nor while a fight and its animation
	/// both run, nor before AllowNextTutorial is set. Clearing showTutorialText releases
	/// TutorialPoller from its wait before the tutorial UI advances.
	/// </summary>
	public void NextTutorialTurnPart()
	{
		if (TutorialUIController.WaitForUserInput)
		{
			if (OngoingFight && OngoingAnimation)
			{
				return;
			}
			if (AllowNextTutorial)
			{
				if (TutorialOpponent.Instance != null) 
				{
					TutorialOpponent.Instance.showTutorialText = false;
				}
				TutorialUIController.Instance.SetTutorialUI();
			}
		}
	}
	
	private bool allowNextTutorial = false;
	
	public void DelayedAllowInput(float delay)
	{
		StartCoroutine(DelayAllowInput(delay));
	}

	private IEnumerator DelayAllowInput(float delay)
	{
		yield return new WaitForSeconds(delay);

		TutorialUIController.Instance.DelayedAllowInput();
	}
	
	public void DelayedForward(float delay)
	{
		StartCoroutine(DelayForward(delay));
	}
	
	/// <summary>
	/// After the delay it checks every frame and moves the tutorial forward only once no zoomed
	/// view or pause menu is open.
	/// </summary>
	private IEnumerator DelayForward(float delay)
	{
		yield return new WaitForSeconds(delay);
			
		while (!TutorialProgressAllowed())
			yield return null;

		TutorialUIController.Instance.GoForward();
	}
	
	private bool TutorialProgressAllowed()
	{
		return ! (UIMode == UI_MODE.ZOOMED_CARD_VIEW || UIMode == UI_MODE.ZOOMED_CARD_VIEW_NON_BATCHED 
			|| menuHandler.CurrentState == MenuHandler.GAMEMENU_STATES.PAUSEMENU);
	}
	
	[SerializeField]
	private GameObject tutorialCardStats;
	private GameObject tutorialCardStatsInstance;
	[SerializeField]
	private GameObject bigArrow;
	
	/// <summary>
	/// Shifts a named scene object along z by value and skips names that find nothing; Start uses
	/// it to move the menu button by -8 in the first tutorials.
	/// </summary>
	private void MoveObjectOnZPlane(string name, int value)
	{
		if (name == null)
			return;
		
		GameObject item = GameObject.Find(name);
		
		if (item != null)
		{
			Vector3 p = item.transform.position;
			p.z += value;
			item.transform.position = p;
		}
	}
	
	//// ************************************************************
	// ** tutorial particle specific things
	private void ShowTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
	{
		// Unity's overloaded == makes a destroyed controller compare equal to null, so a call on
		// one returns here.
		if (this == null)
			return;
		
		if (particle == TutorialParticles.PARTICLE.END_TURN)
		{
			// The click disabler moves to z -1.5, particles are attached as a child of the
			// end-turn button, and the button moves 8 units toward negative z;
			// HideTutorialParticlesHandler removes the particles and sets the button's z to 0.
			TutorialClickDisabler.transform.position = new Vector3(0,0,-1.5f);
			GameObject item = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
			TutorialParticles.SetupParticles(item.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.END_TURN);
			item.transform.parent = endturnButton.transform;
			item.transform.localPosition = new Vector3(0f,0f,0.1f);
			Vector3 p = endturnButton.transform.position;
			p.z -= 8;
			endturnButton.transform.position = p;
		}
	}
	
	private void HideTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
	{
		if (this == null)
			return;
		
		if (particle == TutorialParticles.PARTICLE.END_TURN)
		{
			// Unity names instantiated objects with a (Clone) suffix, which this lookup depends
			// on.
			Transform item = endturnButton.transform.Find("TutorialParticles(Clone)");
			if (item != null && item.gameObject != null)
			{
				item.GetComponentInChildren<ParticleSystem>().Stop();
				Destroy(item.gameObject);
			}
			Vector3 p = endturnButton.transform.position;
			p.z = 0;
			endturnButton.transform.position = p;
		}
	}
	// ** tutorial particle specific things
	//// ************************************************************
	
	//// ************************************************************
	// ** device sync specific
	private void ShowUpdatingCards(GarbeRio.GameEngine.Player.PLAYER_ID playerID)
	{
		this.cards = true;
		this.ShowUpdateBar();
	}
	
	private void HideUpdatingCards(GarbeRio.GameEngine.Player.PLAYER_ID playerID)
	{
		this.cards = false;
		this.ShowUpdateBar();
	}
	
	private void ShowUpdatingDiscardPile(GarbeRio.GameEngine.Player.PLAYER_ID playerID)
	{
		this.discard = true;
		this.ShowUpdateBar();
	}
	
	private void HideUpdatingDiscardPile(GarbeRio.GameEngine.Player.PLAYER_ID playerID)
	{
		this.discard = false;
		this.ShowUpdateBar();
	}
	
	/// <summary>
	/// While the local player has the turn, pending server messages disable the end-turn button and
	/// NoPendingServerMessages enables it again.
	/// </summary>
	private void PendingServerMessages(int number)
	{
		if (Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
			this.endturnButton.controlIsEnabled = false;
	}
	
	private void NoPendingServerMessages(int number)
	{
		if (Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
			this.endturnButton.controlIsEnabled = true;
	}
	
	/// <summary>
	/// Builds the message from both flags: cards only gives "Updating cards.", discard only
	/// "Updating discard pile.", both "Updating cards and discard pile.". While any update runs the
	/// end-turn button is disabled on the local turn; once both flags are clear the message hides
	/// and the button is enabled again.
	/// </summary>
	private void ShowUpdateBar()
	{
		string message = "Updating ";
		if (cards)
		{
			message += "cards";
			if (discard)
			{
				message += " and ";
			}
			else 
			{
				message += ".";
			}
		}
		if (discard)
		{
			message += "discard pile.";
		}
		if (cards || discard)
		{
			secondaryNotifier.DisplayCardUpdateMessage(message);
			if (Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
				this.endturnButton.controlIsEnabled = false;
		}
		else 
		{
			secondaryNotifier.HideCardUpdateMessage();
			if (Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID)
				this.endturnButton.controlIsEnabled = true;
		}
	}
	// ** device sync specific
	//// ************************************************************
}
