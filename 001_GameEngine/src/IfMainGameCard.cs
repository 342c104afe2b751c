using System;

/// <summary>
/// A card of the hand or of a discard pile on the match screen, which the player drags to play.
/// </summary>
public class IfMainGameCard : IfCard
{
	/// <summary>
	/// Raised when the player lets go of a dragged card.
	/// </summary>
	public static event Action DragStopped;

	public bool IsDiscarded;

	/// <summary>
	/// The player lets go of the card after dragging it.
	/// </summary>
	public void StopDrag()
	{
		if (DragStopped != null)
			DragStopped();
	}
}
