// EZGUI stand-in: a button that steps through its states on each press.
public class UIStateToggleBtn : AutoSpriteControlBase
{
	public int stateCount = 2;
	private int state;

	public int StateNum
	{
		get { return state; }
	}

	public void SetToggleState(int s)
	{
		state = s;
	}

	public override void Press()
	{
		if (controlIsEnabled && gameObject.activeInHierarchy)
			state = (state + 1) % stateCount;
		base.Press();
	}
}
