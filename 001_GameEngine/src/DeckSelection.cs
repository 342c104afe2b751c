using System;
using UnityEngine;

/// <summary>
/// The choice of a deck before a match. The chosen deck is kept as the last chosen one; then a
/// single-player game starts when the choice came from the single-player lobby, and otherwise a
/// match against another player.
/// </summary>
public class DeckSelection : MonoBehaviour
{
	private static Action<int> chosen;
	private static string title = string.Empty;

	/// <summary>
	/// Opens the deck choice; the callback, when given, takes the chosen deck's place in the
	/// player's deck list instead.
	/// </summary>
	public static void Show(Action<int> onChosen, string heading)
	{
		chosen = onChosen;
		title = heading;
		StateMachine.ChangeState(STATES.DeckSelection);
	}

	private void Start()
	{
		Debug.Log(title);
		for (int slot = 0; slot < CardStorage.Instance.GetDeckList().Count; slot++)
			Debug.Log(slot + ": " + CardStorage.Instance.GetDeckList()[slot].name + (Playable(CardStorage.Instance.GetDeck(slot)) ? string.Empty : " (not playable)"));
	}

	/// <summary>
	/// A deck with a hero and cards can be played; the game's own starter decks hold fewer cards
	/// than a deck built in the editor must.
	/// </summary>
	private static bool Playable(GarbeRio.Extraordinaries.Server.DeckData deck)
	{
		return deck.heroId != 0 && deck.cards.Count > 0;
	}

	/// <summary>
	/// The player chooses the deck in that place of the list.
	/// </summary>
	public void Choose(int slot)
	{
		if (slot < 0 || slot >= CardStorage.Instance.GetDeckList().Count || !Playable(CardStorage.Instance.GetDeck(slot)))
			return;
		SaveManager.SetLastChosenDeck(slot);
		if (chosen != null)
			chosen(slot);
		else if (StateMachine.PreviousState == STATES.SinglePlayerLobby)
		{
			SinglePlayerGame.PlayDeckSelected(slot);
			GridTest.StartOfflineGame(false, slot);
		}
		else
			StateMachine.Trigger(SM_EVENTS.StartOnlineGame);
	}
}
