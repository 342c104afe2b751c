/// <summary>
/// A view that goes away when the player presses beside it.
/// </summary>
public interface IDismissable
{
	void Dismiss(float time);
}
