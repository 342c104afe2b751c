using UnityEngine;

/// <summary>
/// A reward card of the level-up view, shown face up, or face down while locked.
/// </summary>
public class IfZoomedCardReward : IfCard
{
	public bool faceUp;
	public Color color = Color.white;

	public void RotateShow(bool animate)
	{
		faceUp = true;
	}

	public void RotateHide(bool animate)
	{
		faceUp = false;
	}

	/// <summary>
	/// The card is tinted by its rarity.
	/// </summary>
	public void RefreshColor()
	{
		if (Card == null)
			return;
		color = Card.Rarity == (int)CardRarity.RARE ? Color.yellow : Card.Rarity == (int)CardRarity.UNCOMMON ? Color.blue : Color.white;
	}
}
