// EZGUI stand-in: what a control copy takes over.
[System.Flags]
public enum ControlCopyFlags
{
	None = 0,
	Appearance = 1,
	All = 0xff
}
