/*
 * Login state with battles disallowed. Default goes to the main menu, and Back returns to the
 * tutorial on a fresh install, otherwise it opens the quit dialog.
 */
using UnityEngine;

public class LoginScreen : State 
{
	public LoginScreen(){
		state = STATES.LoginScreen;
		_allowBattle = false;
	}
	
	protected override void Trigger_Back()
	{
		if (SaveManager.IsFreshInstall())
			StateMachine.ChangeState(STATES.Tutorial);
		else
			GlobalUIController.ShowQuitDialog();
	}
	
	protected override void Trigger_Default()
	{
		StateMachine.ChangeState(STATES.MainMenu);
	}
	
	protected override void Trigger_TutorialScreen()
	{
		StateMachine.ChangeState(STATES.Tutorial);
	}
}
