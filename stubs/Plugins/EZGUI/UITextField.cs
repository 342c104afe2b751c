// EZGUI stand-in: a text field. Typing sets its text and calls its value-changed delegates.
public class UITextField : AutoSpriteControlBase
{
	public string text
	{
		get { return Text; }
		set { Text = value; }
	}

	/// <summary>
	/// What the player types into the field.
	/// </summary>
	public void Type(string value)
	{
		Text = value;
		if (changeDelegate != null)
			changeDelegate(this);
	}
}
