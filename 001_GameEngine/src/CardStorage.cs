using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;

/// <summary>
/// The player's card collection and decks, and a copy of every card class they name.
/// </summary>
public class CardStorage
{
	private static CardStorage instance;

	private Dictionary<int, Card> cards = new Dictionary<int, Card>();
	private Dictionary<int, int> cardPool = new Dictionary<int, int>();
	private List<DeckData> decks = new List<DeckData>();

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
	/// Takes the player's collection and decks as the server sends them.
	/// </summary>
	public void InitializeCards(List<CardCountData> pool, List<DeckData> deckList)
	{
		cardPool.Clear();
		foreach (CardCountData cardCount in pool)
			cardPool[cardCount.cardClass] = cardCount.count;
		decks = new List<DeckData>(deckList);
	}

	/// <summary>
	/// The deck in the given slot of the player's deck list.
	/// </summary>
	public DeckData GetDeck(int slot)
	{
		return decks[slot];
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
