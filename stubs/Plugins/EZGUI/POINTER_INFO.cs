// EZGUI stand-in: what a pointer did to a control.
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		MOVE_OFF,
		DRAG,
		RELEASE_OFF
	}

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}
