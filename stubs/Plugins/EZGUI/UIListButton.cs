// EZGUI stand-in: a button of a scroll list.
public class UIListButton : UIButton
{
	/// <summary>
	/// Takes over what the flags name from another sprite.
	/// </summary>
	public void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		if ((flags & ControlCopyFlags.Appearance) != 0)
		{
			color = s.color;
			width = s.width;
			height = s.height;
			texture = s.texture;
		}
	}
}
