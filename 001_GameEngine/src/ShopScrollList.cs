/*
 * Builds the shop's rows. Every public AddItem overload ends in the private one, which
 * instantiates the row prefab, wires its buttons by row type, initialises the row, appends it to
 * the UIScrollList and records it in itemsInUse. Each wired button holds its row in Data, so the
 * shared press handlers can find the row and call its Pressed. RemoveItem and ClearList keep the
 * scroll list and itemsInUse in step, while kickstarter rows go only into the scroll list.
 */
using System.Collections.Generic;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The shop's list: it makes a ShopListItem a row from its prefab, named Row0 and on, and joins the
/// row's buttons to the row's callback.
/// </summary>
public class ShopScrollList : MonoBehaviour
{
	public UIScrollList ScrollList;
	public GameObject listItemPrefab;
	public GameObject kickstarterItemPrefab;

	/// <summary>
	/// Holds only rows made by AddItem, in the order they were added. Its count also names the next
	/// row, so after a removal a new row can repeat an earlier row's name: remove Row0 from Row0
	/// and Row1, and the next row is Row1 again.
	/// </summary>
	readonly List<ShopListItem> itemsInUse = new List<ShopListItem>();

	public IEnumerable<ShopListItem> ItemsInUse
	{
		get { return itemsInUse; }
	}

	public Vector2 ViewableArea
	{
		get { return ScrollList.viewableArea; }
		set { ScrollList.viewableArea = value; }
	}

	public ShopListItem AddItem(string title, string description, string price, PackedSprite icon, int newCount, int goldCount,
		ShopClickCallback callback, object data, Card card, bool alternativeLook, int type, bool enabled = true)
	{
		return AddItem(title, description, price, string.Empty, string.Empty, icon, newCount, goldCount, callback, data, card, alternativeLook, type, enabled);
	}

	public ShopListItem AddItem(string title, string description, string price, string count, string colorDistribution,
		PackedSprite icon, int newCount, int goldCount, ShopClickCallback callback, object data, Card card,
		bool alternativeLook, int type, bool enabled = true)
	{
		// The icon is copied, so the caller's sprite object is left as it is and the row gets the
		// copy. A null icon gives the row a null GameObject.
		GameObject iconGO = icon != null ? (GameObject) Instantiate(icon.gameObject) : null;
		return AddItem(title, description, price, count, colorDistribution, iconGO, newCount, goldCount, callback, data, card, alternativeLook, type, enabled);
	}

	public ShopListItem AddItem(string title, string description, string price, GameObject miniCard, int newCount, int goldCount,
		ShopClickCallback callback, object data, Card card, bool alternativeLook, int type)
	{
		return AddItem(title, description, price, string.Empty, string.Empty, miniCard, newCount, goldCount, callback, data, card, alternativeLook, type, true);
	}

	ShopListItem AddItem(string title, string description, string price, string count, string colorDistribution,
		GameObject icon, int newCount, int goldCount, ShopClickCallback callback, object data, Card card,
		bool alternativeLook, int type, bool enabled)
	{
		var itemGO = (GameObject) Instantiate(listItemPrefab);
		itemGO.name = "Row" + itemsInUse.Count;
		var item = itemGO.GetComponent<ShopListItem>();

		// Rows of type 1 are boosters, of type 2 decks; a deck row's own button and its buy button
		// buy, its show button opens the deck.
		switch (type)
		{
			case 1:
				Join(item, "Button", ListItemPressed);
				Join(item, "ButtonBuyBooster", ListItemPressed);
				break;
			case 2:
				Join(item, "Button", ListItemPressedSecondary);
				Join(item, "ButtonShowDeck", ListItemPressed);
				Join(item, "ButtonBuyDeck", ListItemPressedSecondary);
				break;
			default:
				Join(item, "Button", ListItemPressed);
				break;
		}

		item.Initialize(title, description, price, count, colorDistribution, icon, newCount, goldCount, callback, data, card, alternativeLook, type, enabled);
		ScrollList.AddItem(itemGO);
		itemsInUse.Add(item);
		Debug.Log(itemGO.name + ": " + title + (string.IsNullOrEmpty(price) ? string.Empty : " " + price) + (goldCount > 0 ? " (owned " + goldCount + ")" : string.Empty));
		return item;
	}

	static void Join(ShopListItem item, string buttonName, EZValueChangedDelegate pressed)
	{
		// The row prefab must have a child with exactly this name and a UIButton on it. Otherwise
		// FindChild gives null and this line throws.
		var button = item.transform.FindChild(buttonName).GetComponent<UIButton>();
		button.Data = item;
		button.AddValueChangedDelegate(pressed);
	}

	public void AddKickstarterItem()
	{
		ScrollList.AddItem((GameObject) Instantiate(kickstarterItemPrefab));
	}

	/// <summary>
	/// Passes 0 whatever the row's type, so every button wired here reaches the callback in the
	/// same way.
	/// </summary>
	public void ListItemPressed(IUIObject obj)
	{
		((ShopListItem) obj.Data).Pressed(0);
	}

	public void ListItemPressedSecondary(IUIObject obj)
	{
		// Passes the row's Type instead of 0, which lets the callback tell a deck row's buy
		// presses from its show press.
		var item = (ShopListItem) obj.Data;
		item.Pressed(item.Type);
	}

	public void RemoveItem(ShopListItem item, bool destroy)
	{
		// Finds the row by its GameObject. If the row is not in the scroll list, nothing is
		// removed there, but the row still leaves itemsInUse.
		for (int i = 0; i < ScrollList.Count; i++)
		{
			if (ScrollList.GetItem(i) == item.gameObject)
			{
				ScrollList.RemoveItem(i, destroy);
				break;
			}
		}
		itemsInUse.Remove(item);
	}

	public void ClearList()
	{
		ScrollList.ClearList(true);
		itemsInUse.Clear();
	}
}
