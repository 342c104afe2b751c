using System;
using UnityEngine;
using GarbeRio.GameEngine;

/// <summary>
/// The start of the game and the machine of its screens. The boot object holds it; at its start
/// it loads the card database, the card texts and the saved language, then goes to the splash.
/// A change of state makes the new State with States.CreateState, sends OnExit to the old one and
/// OnEnter to the new, and loads the level of the same name, through the loading screen when the
/// new state asks for it.
/// </summary>
public class StateMachine : MonoBehaviour
{
	public static STATES currentState = STATES.Null;
	public static State currentStateObject;
	private static STATES previousState = STATES.Null;
	private static State previousStateObject;

	/// <summary>
	/// The level the loading screen loads; the state waiting for it enters once it is loaded.
	/// </summary>
	public static STATES levelToLoadAsynchronously = STATES.Null;
	private static State waitingState;

	public static event Action<State> StateChanged;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		CardManager.Initialize((Resources.Load("CardDatabase") as TextAsset).text, null);
		Translations.LoadSavedLanguage();
	}

	private void Start()
	{
		ChangeState(STATES.Splash);
	}

	/// <summary>
	/// The kept scripts hear when a level is loaded; the state that waited for it enters now.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if (waitingState != null && Application.loadedLevelName == waitingState.state.ToString())
		{
			State entering = waitingState;
			waitingState = null;
			Enter(entering);
		}
	}

	public static STATES PreviousState
	{
		get { return previousState; }
	}

	public static T CurrentStateObject<T>() where T : State
	{
		return currentStateObject as T;
	}

	public static T PreviousStateObject<T>() where T : State
	{
		return previousStateObject as T;
	}

	public static void ChangeState(STATES newState)
	{
		State next = States.CreateState(newState);
		// Some states leave their own state field unset; the machine knows which they are.
		next.state = newState;

		if (currentStateObject != null)
			currentStateObject.Trigger(SM_EVENTS.OnExit);
		// A state still waiting for its level was never entered, so Back never returns to it.
		if (waitingState == null)
		{
			previousState = currentState;
			previousStateObject = currentStateObject;
		}

		if (next.asyncLoadingRequired && newState != STATES.LoadingScreen)
		{
			waitingState = next;
			levelToLoadAsynchronously = newState;
			// The new state is current at once and enters once the loading screen has loaded its
			// level.
			currentState = newState;
			currentStateObject = next;
			Application.LoadLevel(STATES.LoadingScreen.ToString());
			States.CreateState(STATES.LoadingScreen).Trigger(SM_EVENTS.OnEnter);
		}
		else
		{
			waitingState = null;
			Application.LoadLevel(newState.ToString());
			Enter(next);
		}
	}

	private static void Enter(State next)
	{
		SetCurrent(next.state, next);
		next.Trigger(SM_EVENTS.OnEnter);
	}

	private static void SetCurrent(STATES state, State stateObject)
	{
		currentState = state;
		currentStateObject = stateObject;
		Debug.Log("State: " + state);
		if (StateChanged != null)
			StateChanged(stateObject);
	}

	/// <summary>
	/// Back to the state before this one, as a new State object.
	/// </summary>
	public static void ChangeToPreviousState()
	{
		ChangeState(previousState);
	}

	/// <summary>
	/// Hands an event to the current state.
	/// </summary>
	public static void Trigger(SM_EVENTS eventType)
	{
		if (currentStateObject != null)
			currentStateObject.Trigger(eventType);
	}

	/// <summary>
	/// Starts a match against another player: a friend match when one was set up, otherwise a
	/// quick challenge. The match screen asks the server for the players.
	/// </summary>
	public static void StartOnlineMatch()
	{
		Game.Release();
		PlayController.Release();
		Game game = new Game(null, null, FriendMatch.friendlyMatchStarted ? Game.GameType.FRIEND_MATCH : Game.GameType.REMOTE);
		game.PlayController = new RemotePlayController(game);
		ChangeState(STATES.MainGame);
	}
}
