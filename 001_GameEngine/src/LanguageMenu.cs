/*
 * Language menu state. Back goes to the main menu when logged in, otherwise to the tutorial.
 */
using UnityEngine;

public class LanguageMenu : State 
{
	public LanguageMenu()
	{
		state = STATES.LanguageMenu;
	}
	
	protected override void Trigger_Back()
	{
		if (MainSupport.IsLoggedIn())
			StateMachine.ChangeState(STATES.MainMenu);
		else
			StateMachine.ChangeState(STATES.Tutorial);
	}
}
