using System.Collections.Generic;
using GarbeRio.GameEngine;

/// <summary>
/// The player's card collection and decks, and a copy of every card class they name.
/// </summary>
public class CardStorage
{
	private static CardStorage instance;

	private Dictionary<int, Card> cards = new Dictionary<int, Card>();

	private CardStorage()
	{
	}

	public static CardStorage Instance
	{
		get
		{
			if (instance == null)
				instance = new CardStorage();
			return instance;
		}
	}

	/// <summary>
	/// The stored card of a class; an id the card database lacks throws.
	/// </summary>
	public Card GetCard(int cardClass)
	{
		Card card;
		if (!cards.TryGetValue(cardClass, out card))
		{
			card = CardManager.GetCopyOfCard(cardClass);
			cards.Add(cardClass, card);
		}
		return card;
	}
}
