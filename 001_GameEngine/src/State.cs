/*
 * Base class for screen states. An event is dispatched by name through reflection to a protected
 * Trigger_ method, so a subclass handles an event just by overriding the matching method.
 * Unhandled events fall to base handlers that only log the event name. The exceptions are Back,
 * which returns to the previous state, and StartOnlineGame, which starts a match only while
 * _allowBattle is true.
 */
using UnityEngine;
using System.Reflection;
using GarbeRio.GameEngine;

public abstract class State {
	
	/// <summary>
	/// Defaults to true. States such as LoginScreen, HelpMenu and Tutorial set it false so
	/// StartOnlineGame refuses to start a match.
	/// </summary>
	public bool _allowBattle = true;
	public bool asyncLoadingRequired = true;
	Game _newGame;

	/// <summary>
	/// Builds the name Trigger_ plus the enum name, so SM_EVENTS.Back becomes Trigger_Back. It
	/// looks that name up among non-public instance methods, which include the protected virtuals
	/// declared here, and Invoke then runs the most derived override. A renamed method, or an enum
	/// value with no method, only logs. Exceptions thrown by a handler arrive wrapped in
	/// TargetInvocationException.
	/// </summary>
	public void Trigger(SM_EVENTS eventType)
	{
		MethodInfo mi = this.GetType().GetMethod("Trigger_" + eventType.ToString(), BindingFlags.NonPublic | BindingFlags.Instance);
		if(mi != null)
			mi.Invoke(this,null);
		else
			NotImplemented();
	}
	
	/// <summary>
	/// Only a state whose _allowBattle is true starts a match; otherwise only an error is logged.
	/// </summary>
	protected virtual void Trigger_StartOnlineGame()
	{
		if(_allowBattle)
			StateMachine.StartOnlineMatch();
		else
			Debug.LogError("Starting a battle is not allowed from this state.");
	}

	/// <summary>
	/// This handler and the other defaults that call DefaultAction only log the event name, so an
	/// event a state does not override is accepted but ignored.
	/// </summary>
	protected virtual void Trigger_Yes()
	{
		DefaultAction(SM_EVENTS.Yes);
	}

	protected virtual void Trigger_TutorialScreen()
	{
		DefaultAction(SM_EVENTS.TutorialScreen);
	}

	protected virtual void Trigger_TutorialGame()
	{
		DefaultAction(SM_EVENTS.TutorialGame);
	}

	protected virtual void Trigger_TutorialExit()
	{
		DefaultAction(SM_EVENTS.TutorialExit);
	}

	protected virtual void Trigger_SymbolSelected()
	{
		DefaultAction(SM_EVENTS.SymbolSelected);
	}

	protected virtual void Trigger_Statistics()
	{
		DefaultAction(SM_EVENTS.Statistics);
	}

	protected virtual void Trigger_ShopScreenInfluence()
	{
		DefaultAction(SM_EVENTS.ShopScreenInfluence);
	}

	protected virtual void Trigger_ShopScreen()
	{
		DefaultAction(SM_EVENTS.ShopScreen);
	}

	protected virtual void Trigger_QuickChallenge()
	{
		DefaultAction(SM_EVENTS.QuickChallenge);
	}
	
	protected virtual void Trigger_PlayMenuScreen()
	{
		DefaultAction(SM_EVENTS.PlayMenuScreen);
	}

	protected virtual void Trigger_Options()
	{
		DefaultAction(SM_EVENTS.Options);
	}

	protected virtual void Trigger_OnlineGame()
	{
		DefaultAction(SM_EVENTS.OnlineGame);
	}

	protected virtual void Trigger_OnlineAIGame()
	{
		DefaultAction(SM_EVENTS.OnlineAIGame);
	}

	protected virtual void Trigger_OnExit()
	{
		DefaultAction(SM_EVENTS.OnExit);
	}

	protected virtual void Trigger_OfflineGame()
	{
		DefaultAction(SM_EVENTS.OfflineGame);
	}

	protected virtual void Trigger_ObserveGame()
	{
		DefaultAction(SM_EVENTS.ObserveGame);
	}

	protected virtual void Trigger_Null()
	{
		DefaultAction(SM_EVENTS.Null);
	}

	protected virtual void Trigger_No()
	{
		DefaultAction(SM_EVENTS.No);
	}

	protected virtual void Trigger_LinksMenu()
	{
		DefaultAction(SM_EVENTS.LinksMenu);
	}

	protected virtual void Trigger_Leaderboards()
	{
		DefaultAction(SM_EVENTS.Leaderboards);
	}

	protected virtual void Trigger_QuestsMenu()
	{
		DefaultAction(SM_EVENTS.QuestsMenu);
	}

	protected virtual void Trigger_LanguageMenu()
	{
		DefaultAction(SM_EVENTS.LanguageMenu);
	}

	protected virtual void Trigger_JoinGame()
	{
		DefaultAction(SM_EVENTS.JoinGame);
	}

	protected virtual void Trigger_HelpMenu()
	{
		DefaultAction(SM_EVENTS.HelpMenu);
	}

	protected virtual void Trigger_GameOver()
	{
		DefaultAction(SM_EVENTS.GameOver);
	}

	protected virtual void Trigger_FriendMatch()
	{
		DefaultAction(SM_EVENTS.FriendMatch);
	}

	protected virtual void Trigger_EditDeck()
	{
		DefaultAction(SM_EVENTS.EditDeck);
	}
	
	protected virtual void Trigger_DeleteDeck()
	{
		DefaultAction(SM_EVENTS.DeleteDeck);
	}
	
	protected virtual void Trigger_DeckManager()
	{
		DefaultAction(SM_EVENTS.DeckManager);
	}

	protected virtual void Trigger_CreateNewDeck()
	{
		DefaultAction(SM_EVENTS.CreateNewDeck);
	}

	protected virtual void Trigger_CreateGame()
	{
		DefaultAction(SM_EVENTS.CreateGame);
	}

	protected virtual void Trigger_AIOpponentSelected()
	{
		DefaultAction(SM_EVENTS.AIOpponentSelected);
	}

	protected virtual void Trigger_AccountManager()
	{
		DefaultAction(SM_EVENTS.AccountManager);
	}

	protected virtual void Trigger_Default()
	{
		DefaultAction(SM_EVENTS.Default);
	}

	protected virtual void Trigger_OnEnter()
	{
		DefaultAction(SM_EVENTS.OnEnter);
	}
	
	/// <summary>
	/// Unlike the logging defaults, Back acts: it returns to the previous state, and subclasses
	/// override it to go elsewhere.
	/// </summary>
	protected virtual void Trigger_Back()
	{
		StateMachine.ChangeToPreviousState();
	}

	void DefaultAction(SM_EVENTS trigger)
	{
		Debug.Log("Trigger: " + trigger.ToString());
	}

	/// <summary>
	/// Reached only when no Trigger_ method matches the event name. It logs without naming the
	/// event.
	/// </summary>
	void NotImplemented()
	{
		Debug.Log("Trigger not implemented.");
	}

	/// <summary>
	/// Identifies the state; it stays STATES.Null unless a subclass constructor sets it.
	/// </summary>
	public STATES state = STATES.Null;
}
