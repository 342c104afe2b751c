/*
 * Options state. Back goes to the main menu, and it can open the language menu.
 */
using UnityEngine;

public class Options : State {
	
	public Options()
	{
		state = STATES.OptionsScreen;
	}
	
	protected override void Trigger_Back()
	{
		StateMachine.ChangeState(STATES.MainMenu);
	}
	
	protected override void Trigger_LanguageMenu()
	{
		StateMachine.ChangeState(STATES.LanguageMenu);
	}
}
