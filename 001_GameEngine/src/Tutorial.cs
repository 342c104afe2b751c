/*
 * Tutorial state with battles disallowed. It can open the shop or the language menu, and exiting
 * turns keyboard input on and goes to the main menu.
 */
using GarbeRio.GameEngine;

public class Tutorial : State 
{
	public Tutorial()
	{
		_allowBattle = false;
	}
	
	protected override void Trigger_Back()
	{
		// Back on the first screen offers to quit; later screens mark progress UNDONE and go to
		// the help menu.
		if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.FIRST_SCREEN)
		{
			GlobalUIController.ShowQuitDialog();
			return;
		}
		TutorialManager.Instance.CurrentTutorial = TutorialManager.TutorialProgress.UNDONE;
		StateMachine.ChangeState(STATES.HelpMenu);
	}

	protected override void Trigger_ShopScreen()
	{
		StateMachine.ChangeState(STATES.ShopScreen);
	}

	protected override void Trigger_TutorialExit()
	{
		KeyboardInput.allowInput = true;
		StateMachine.ChangeState(STATES.MainMenu);
	}

	protected override void Trigger_LanguageMenu()
	{
		StateMachine.ChangeState(STATES.LanguageMenu);
	}
}
