using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;

/// <summary>
/// The player's card collection, a count for each card class, and decks, as the server sends
/// them at login; and a copy of every card class they name.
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
	/// Downloads the collection and decks again.
	/// </summary>
	public void DownloadCardsFromServer(DelegateResult done)
	{
		MessageCreator._GetUserInfoAndCards((error, userInfo, pool, deckList, _, _, _, _, _, _, _, _, _, _, _) =>
		{
			if (error == null)
				InitializeCards(pool, deckList);
			if (done != null)
				done(error);
		});
	}

	public Dictionary<int, int> GetCardPool()
	{
		return cardPool;
	}

	/// <summary>
	/// How many of the class the player owns; a class the player never owned throws.
	/// </summary>
	public int GetCardCountFromPool(int cardClass)
	{
		return cardPool[cardClass];
	}

	public int GetCardCountFromPoolNoEx(int cardClass)
	{
		int count;
		return cardPool.TryGetValue(cardClass, out count) ? count : 0;
	}

	public void AddCardToPool(int cardClass)
	{
		IncrementCountInPoolFor(cardClass);
	}

	public void IncrementCountInPoolFor(int cardClass)
	{
		cardPool[cardClass] = GetCardCountFromPoolNoEx(cardClass) + 1;
	}

	public void DecrementCountInPoolFor(int cardClass)
	{
		int count = GetCardCountFromPoolNoEx(cardClass) - 1;
		if (count > 0)
			cardPool[cardClass] = count;
		else
			cardPool.Remove(cardClass);
	}

	/// <summary>
	/// Ten copies of a card have become one elite copy.
	/// </summary>
	public void ConvertedToElite(int cardClass)
	{
		for (int i = 0; i < GameConstants.CARDS_FOR_ELITE; i++)
			DecrementCountInPoolFor(cardClass);
		AddCardToPool(CardManager.EliteVersionOf(cardClass));
	}

	/// <summary>
	/// The deck in the given slot of the player's deck list.
	/// </summary>
	public DeckData GetDeck(int slot)
	{
		return decks[slot];
	}

	public List<DeckData> GetDeckList()
	{
		return decks;
	}

	/// <summary>
	/// The first deck that the deck rules allow, or null when none does.
	/// </summary>
	public DeckData GetFirstValidDeck()
	{
		return decks.Find(IsValidDeck);
	}

	/// <summary>
	/// A deck needs a hero and 30 cards at least, with no more than three copies of a card.
	/// </summary>
	public static bool IsValidDeck(DeckData deck)
	{
		if (deck == null || deck.heroId == 0)
			return false;
		int total = 0;
		foreach (CardCountData cardCount in deck.cards)
		{
			if (cardCount.count > GameConstants.MAX_NUMBER_OF_SAME_CARD_IN_DECK)
				return false;
			total += cardCount.count;
		}
		return total >= GameConstants.MIN_NUMBER_OF_CARDS_IN_DECK && total <= GameConstants.MAX_NUMBER_OF_CARDS_IN_DECK;
	}

	/// <summary>
	/// Keeps a deck the server has saved: a new one is added, a known one replaced.
	/// </summary>
	public void DeckSaved(DeckData deck)
	{
		int index = decks.FindIndex(d => d.id == deck.id);
		if (index < 0)
			decks.Add(deck);
		else
			decks[index] = deck;
	}

	public void DeckDeleted(int deckId)
	{
		decks.RemoveAll(d => d.id == deckId);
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
