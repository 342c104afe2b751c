/// <summary>
/// Quests menu state with no handlers of its own, so Back returns to the previous state.
/// </summary>
public class QuestsScreen : State 
{
	public QuestsScreen()
	{
		state = STATES.QuestsMenu;
	}
}
