/*
 * Shows an opened booster as a centred row of mini cards under this object. InitializeCards
 * destroys the previous cards, places the new ones, activates the object and then calls the
 * optional callback. Hide's three flags act separately, so hidden cards stay alive until something
 * destroys them.
 */
using System;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// Shows the cards of an opened booster side by side.
/// </summary>
public class ShopBoosterView : MonoBehaviour
{
	const float CardSpacing = 2.2f;

	public bool showBackButton;

	readonly List<GameObject> cardObjects = new List<GameObject>();

	public void InitializeCards(List<Card> cards, Action shown)
	{
		DestroyCards();
		// Centres the row on the parent: for 3 cards left is -2.2, so the cards sit at x = -2.2, 0
		// and 2.2.
		float left = -(cards.Count - 1) * CardSpacing / 2f;
		for (int i = 0; i < cards.Count; i++)
		{
			var cardGO = CardToPrefab.GetMiniCardInstanceForMenus(cards[i], false, true);
			cardGO.transform.parent = transform;
			cardGO.transform.localPosition = new Vector3(left + i * CardSpacing, 0f, 0f);
			cardObjects.Add(cardGO);
		}
		gameObject.SetActive(true);
		if (shown != null)
		{
			shown();
		}
	}

	public void Hide(bool hideCards, bool hideBackButton, bool destroyCards)
	{
		if (hideCards)
		{
			gameObject.SetActive(false);
		}
		if (hideBackButton)
		{
			showBackButton = false;
		}
		if (destroyCards)
		{
			DestroyCards();
		}
	}

	void DestroyCards()
	{
		foreach (var cardGO in cardObjects)
		{
			Destroy(cardGO);
		}
		cardObjects.Clear();
	}
}
