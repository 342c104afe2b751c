// EZGUI stand-in: a named animation of a sprite.
public class UVAnimation
{
	public string name;
	public int index;

	public UVAnimation(string name, int index)
	{
		this.name = name;
		this.index = index;
	}
}
