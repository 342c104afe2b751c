using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The deck-management screen: the player's decks, a new deck made with a hero, cards moved
/// between the collection and the deck as the deck rules allow, and decks deleted. A changed
/// deck is saved to the server when the editing ends.
/// </summary>
public class DeckEditor : MonoBehaviour
{
	public enum SUB_STATE
	{
		MAIN,
		CREATE_NEW,
		EDITING,
		DELETE
	}

	private static DeckEditor instance;

	public EditorDeckEdit deckEdit;
	public EditorDeckEdit cardPoolEdit;
	public ZoomedCardView zoomedCardView;
	public string message = string.Empty;
	private SUB_STATE subState = SUB_STATE.MAIN;
	private DeckData deck;

	public static DeckEditor Instance
	{
		get
		{
			if (!instance)
				instance = FindObjectOfType<DeckEditor>() ?? new GameObject("DeckEditor").AddComponent<DeckEditor>();
			return instance;
		}
	}

	public static void Release()
	{
		instance = null;
	}

	public static void ChangeSubState(SUB_STATE newState)
	{
		Instance.subState = newState;
		Debug.Log("Deck editor: " + newState);
	}

	public SUB_STATE SubState
	{
		get { return subState; }
	}

	public DeckData Deck
	{
		get { return deck; }
	}

	/// <summary>
	/// Chooses one of the player's decks, by its place in the list, to edit or delete.
	/// </summary>
	public void SelectDeck(int slot)
	{
		deck = CardStorage.Instance.GetDeckList()[slot];
		StateMachine.CurrentStateObject<DeckManagement>().deckBeingEdited = deck;
		ShowDeck();
	}

	/// <summary>
	/// The hero of the new deck, one the player owns; editing starts.
	/// </summary>
	public void SelectHero(int heroClass)
	{
		if (subState != SUB_STATE.CREATE_NEW || !(CardManager.GetReferenceCard(heroClass) is Hero) || CardStorage.Instance.GetCardCountFromPoolNoEx(heroClass) == 0)
			return;
		deck = new DeckData { heroId = heroClass, name = Translations.GetString(CardManager.GetReferenceCard(heroClass).NameKey) };
		StateMachine.CurrentStateObject<DeckManagement>().deckBeingEdited = deck;
		ShowDeck();
		deckEdit.Changed();
		StateMachine.Trigger(SM_EVENTS.SymbolSelected);
	}

	private void ShowDeck()
	{
		deckEdit.SetCards(deck.cards.ConvertAll(c => new CardCountData(c.cardClass, c.count)));
		List<CardCountData> pool = new List<CardCountData>();
		foreach (KeyValuePair<int, int> owned in CardStorage.Instance.GetCardPool())
		{
			if (!(CardManager.GetReferenceCard(owned.Key) is Hero))
				pool.Add(new CardCountData(owned.Key, owned.Value - InDeck(owned.Key)));
		}
		cardPoolEdit.SetCards(pool);
	}

	private int InDeck(int cardClass)
	{
		CardCountData inDeck = deckEdit.Cards.Find(c => c.cardClass == cardClass);
		return inDeck == null ? 0 : inDeck.count;
	}

	/// <summary>
	/// Whether the rules let one more copy of the card into the deck: the player must own a copy
	/// not yet in it, heroes stay out, and a deck holds three copies of a card at most.
	/// </summary>
	public bool CanAdd(int cardClass)
	{
		if (deck == null || CardManager.GetReferenceCard(cardClass) is Hero)
			return false;
		int inDeck = InDeck(cardClass);
		return inDeck < CardStorage.Instance.GetCardCountFromPoolNoEx(cardClass) && inDeck < GameConstants.MAX_NUMBER_OF_SAME_CARD_IN_DECK;
	}

	public void AddCard(int cardClass)
	{
		if (subState != SUB_STATE.EDITING || !CanAdd(cardClass))
		{
			message = Translations.GetString(FieldTranslations.MaxCopiesOwned, InDeck(cardClass));
			Debug.Log(message);
			return;
		}
		Move(cardClass, deckEdit, cardPoolEdit);
	}

	public void RemoveCard(int cardClass)
	{
		if (subState != SUB_STATE.EDITING || InDeck(cardClass) == 0)
			return;
		Move(cardClass, cardPoolEdit, deckEdit);
	}

	private static void Move(int cardClass, EditorDeckEdit to, EditorDeckEdit from)
	{
		CardCountData source = from.Cards.Find(c => c.cardClass == cardClass);
		if (source != null)
			source.count--;
		CardCountData target = to.Cards.Find(c => c.cardClass == cardClass);
		if (target == null)
			to.Cards.Add(new CardCountData(cardClass, 1));
		else
			target.count++;
		from.Changed();
		to.Changed();
		int total = 0;
		foreach (CardCountData count in Instance.deckEdit.Cards)
			total += count.count;
		Debug.Log("Deck: " + total + " cards");
	}

	/// <summary>
	/// Ends the editing; a changed deck is saved to the server first.
	/// </summary>
	public void ExitMenu()
	{
		if (deck == null || !deckEdit.IsDeckChanged())
		{
			ChangeSubState(SUB_STATE.MAIN);
			return;
		}
		deck.cards = deckEdit.Cards.ConvertAll(c => new CardCountData(c.cardClass, c.count));
		LoaderIcon loader = LoaderIcon.Get();
		loader.SetFeedbackText(Translations.GetString(1050));
		MessageCreator._SynchroniseDeck((error, saved) =>
		{
			if (error == null)
			{
				CardStorage.Instance.DeckSaved(saved);
				ChangeSubState(SUB_STATE.MAIN);
				loader.Disable();
			}
			else
				loader.Hide(error, 2f);
		}, deck, true);
	}

	/// <summary>
	/// Deletes the chosen deck.
	/// </summary>
	public void ConfirmDelete()
	{
		if (subState != SUB_STATE.DELETE || deck == null)
			return;
		int deckId = deck.id;
		MessageCreator._DeleteDeck(error =>
		{
			if (error == null)
			{
				CardStorage.Instance.DeckDeleted(deckId);
				deck = null;
				ChangeSubState(SUB_STATE.MAIN);
			}
		}, deckId);
	}
}
