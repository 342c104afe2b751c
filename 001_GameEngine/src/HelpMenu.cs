/*
 * Help menu state with battles disallowed. Back always goes to the play menu, and it can open the
 * tutorial or the single-player lobby.
 */
using UnityEngine;

public class HelpMenu : State 
{
	public HelpMenu()
	{
		state = STATES.HelpMenu;
		_allowBattle = false;
	}
	
	protected override void Trigger_Back()
	{
		StateMachine.ChangeState(STATES.PlayMenu);
	}
	
	protected override void Trigger_TutorialScreen()
	{
		StateMachine.ChangeState(STATES.Tutorial);
	}
	
	protected override void Trigger_OfflineGame()
	{
		StateMachine.ChangeState(STATES.SinglePlayerLobby);
	}
}
