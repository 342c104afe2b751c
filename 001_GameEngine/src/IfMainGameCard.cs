using System;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// A card of the hand, of a discard pile or of the board on the match screen, which the player
/// plays by selecting it and then a node. A tap on its button selects it. Its object is named
/// after the card's id when it is a card of the match, and the local player's are logged as they
/// appear.
/// </summary>
public class IfMainGameCard : IfCard
{
	/// <summary>
	/// Raised when the player lets go of a dragged card.
	/// </summary>
	public static event Action DragStopped;

	public bool IsDiscarded;

	private void Start()
	{
		GetComponent<UIButton>().AddInputDelegate(ButtonInput);
		// Only the match's own cards are named; the menus' and the inspector's pictures of a card
		// are not.
		Game game = Game.Instance;
		if (game == null || IsDiscarded || (game.Grid.GetCardWithID(Card.CardID) != Card && !game.PlayerWithID(Card.Owner).HandCards.cards.Contains(Card)))
			return;
		gameObject.name = "Card" + Card.CardID;
		if (Card.Owner == game.LocalPlayerID)
			Debug.Log(gameObject.name + ": " + Translations.GetString(Card.NameKey) + (this is IfMiniCard ? " on the board" : " in hand"));
	}

	private void ButtonInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			MainGameUIController.Instance.SelectCard(this);
	}

	/// <summary>
	/// The player lets go of the card after dragging it.
	/// </summary>
	public void StopDrag()
	{
		if (DragStopped != null)
			DragStopped();
	}
}
