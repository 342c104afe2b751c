/*
 * Account registration state with battles disallowed. Back opens the quit dialog, and Default
 * moves to the main menu.
 */
using UnityEngine;

public class Register : State
{
	public Register()
	{
		this._allowBattle = false;
	}
	
	protected override void Trigger_Back()
	{
		GlobalUIController.ShowQuitDialog();
	}
	
	protected override void Trigger_Default()
	{
		StateMachine.ChangeState(STATES.MainMenu);
	}
}
