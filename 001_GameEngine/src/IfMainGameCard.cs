using System;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// A card of the hand, of a discard pile or of the board on the match screen, which the player
/// plays by selecting it and then a node. A tap on its button selects it. Its object is named
/// after the card's id, and the local player's cards are logged as they appear.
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
		gameObject.name = "Card" + Card.CardID;
		GetComponent<UIButton>().AddInputDelegate(ButtonInput);
		if (Game.Instance != null && Card.Owner == Game.Instance.LocalPlayerID && !(Card is Hero))
			Debug.Log(gameObject.name + ": " + Translations.GetString(Card.NameKey) + (this is IfMiniCard ? " on the board" : IsDiscarded ? " discarded" : " in hand"));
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
