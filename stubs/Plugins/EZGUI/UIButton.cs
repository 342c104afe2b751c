// EZGUI stand-in: a push button.
public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;

	public bool isDraggable
	{
		get { return IsDraggable; }
		set { IsDraggable = value; }
	}

	public void SetControlState(CONTROL_STATE state)
	{
		controlState = state;
		controlIsEnabled = state != CONTROL_STATE.DISABLED;
	}

	/// <summary>
	/// Ends the pressed look of the button.
	/// </summary>
	public void CancelFinished()
	{
		if (controlState == CONTROL_STATE.ACTIVE)
			controlState = CONTROL_STATE.NORMAL;
	}

	public override void SetColor(UnityEngine.Color c)
	{
		base.SetColor(c);
		if (spriteText != null)
			spriteText.SetColor(c);
	}
}
