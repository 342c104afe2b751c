using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// One row of the shop list: its texts, its icon or mini card, the counts of the card it shows,
/// and the callback its buttons call with its data.
/// </summary>
public class ShopListItem : MonoBehaviour
{
	public SpriteText titleText;
	public SpriteText descriptionText;
	public SpriteText priceText;
	public SpriteText countText;
	public SpriteText colorDistributionText;
	public SpriteText ownedCountText;

	ShopClickCallback callback;
	int type;

	public object Data { get; private set; }

	public Card Card { get; private set; }

	public int GoldCount { get; private set; }

	public int Type
	{
		get { return type; }
	}

	public void Initialize(string title, string description, string price, string count, string colorDistribution,
		GameObject icon, int newCount, int goldCount, ShopClickCallback callback, object data, Card card,
		bool alternativeLook, int type, bool enabled)
	{
		titleText.Text = title;
		descriptionText.Text = description;
		priceText.Text = price;
		countText.Text = count;
		colorDistributionText.Text = colorDistribution;
		this.callback = callback;
		this.Data = data;
		this.Card = card;
		this.type = type;
		if (icon != null)
		{
			icon.transform.parent = transform;
			icon.transform.localPosition = Vector3.zero;
		}
		UpdateCounts(newCount, goldCount);

		// Each row type has its own buttons: boosters a buy button, decks a show and a buy button.
		foreach (var button in GetComponentsInChildren<UIButton>(true))
		{
			button.controlIsEnabled = enabled;
		}
	}

	public void UpdateCounts(int newCount, int goldCount)
	{
		this.GoldCount = goldCount;
		ownedCountText.Text = goldCount > 0 ? "x" + goldCount : string.Empty;
	}

	public void ShowPriceTag(bool show)
	{
		priceText.Hide(!show);
	}

	/// <summary>
	/// The row's main action, as a press on its button.
	/// </summary>
	public void Pressed()
	{
		Pressed(0);
	}

	public void Pressed(int tag)
	{
		if (callback != null)
		{
			callback(Data, tag);
		}
	}
}
