/// <summary>
/// Whether the screens take keyboard input; the tutorial turns it off.
/// </summary>
public static class KeyboardInput
{
	public static bool allowInput = true;
}
