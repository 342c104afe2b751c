// EZGUI stand-in: the delegates controls call.
public delegate void EZValueChangedDelegate(IUIObject obj);

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
