/// <summary>
/// Links menu state whose Back always goes to the main menu.
/// </summary>
public class LinksMenu : State 
{
	public LinksMenu()
	{
		state = STATES.LinksMenu;
	}

	protected override void Trigger_Back()
	{
		StateMachine.ChangeState(STATES.MainMenu);
	}
}
