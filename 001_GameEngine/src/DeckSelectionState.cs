/*
 * Deck selection state. Default starts the main game, leaving resets the friend-match flags, and
 * Back returns to the previous state or the main menu.
 */
using System;
using GarbeRio.GameEngine;

public class DeckSelectionState : State 
{
	public DeckSelectionState()
	{
		state = STATES.DeckSelection;
	}

	protected override void Trigger_Back()
	{
		// Only in debug builds, a previous state outside the five listed throws, so a new entry
		// path must be added to this check.
		if (UnityEngine.Debug.isDebugBuild && 
			StateMachine.PreviousState != STATES.MainMenu && 
			StateMachine.PreviousState != STATES.SinglePlayerLobby && 
			StateMachine.PreviousState != STATES.Null &&
			StateMachine.PreviousState != STATES.FriendMatch &&
			StateMachine.PreviousState != STATES.PlayMenu)
			throw new Exception("DeckSelection: invalid return state ");

		if (StateMachine.PreviousState != STATES.Null)
			StateMachine.ChangeToPreviousState();
		else
		{
			StateMachine.ChangeState(STATES.MainMenu);
		}
	}

	protected override void Trigger_Default()
	{
		StateMachine.ChangeState(STATES.MainGame);
	}


	protected override void Trigger_OnExit()
	{
		// Clears FriendMatch's started and joining flags on exit; joinCode is kept.
		FriendMatch.Reset();
	}
}
