using System.Collections.Generic;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The numbers shown on a card: its power and its loyalty cost, one indicator for each point
/// lit in the card's faction. The table's indicator adds health and icons.
/// </summary>
public class CardStatIndicatorCommon : MonoBehaviour
{
	private Card card;
	[SerializeField]
	protected SpriteText strengthText;
	protected string txtStrength = string.Empty;
	[SerializeField]
	protected PackedSprite resourceSprite;
	protected List<PackedSprite> loyaltyIndicators = new List<PackedSprite>();
	protected bool indicatorsExist;

	/// <summary>
	/// Setting the card shows its numbers.
	/// </summary>
	public Card Card
	{
		get { return card; }
		set
		{
			card = value;
			if (card != null)
				Init();
		}
	}

	protected virtual void Init()
	{
		Refresh();
	}

	public virtual void Refresh()
	{
		UpdateStrength();
		UpdateLoyalty();
	}

	protected virtual void UpdateStrength()
	{
		Creature creature = card as Creature;
		txtStrength = creature == null ? string.Empty : (creature.GetActiveStats().Power ?? 0).ToString();
		strengthText.Text = txtStrength;
	}

	protected virtual void UpdateLoyalty()
	{
		CreateLoyaltyIndicators();
	}

	/// <summary>
	/// One indicator for each point of the card's loyalty cost, as children named Loyalty0 and
	/// on.
	/// </summary>
	protected void CreateLoyaltyIndicators()
	{
		loyaltyIndicators.Clear();
		for (int i = 0; i < card.LoyaltyCost; i++)
			loyaltyIndicators.Add(transform.FindChild("Loyalty" + i).GetComponent<PackedSprite>());
		indicatorsExist = true;
	}

	/// <summary>
	/// The frame of the faction in the indicators' animations, as BarFactionSymbol counts them.
	/// </summary>
	protected int GetFactionAnimationFrame(GameConstants.Faction faction)
	{
		int frame = (int)faction - 1;
		return frame > 5 ? frame - 2 : frame;
	}
}
