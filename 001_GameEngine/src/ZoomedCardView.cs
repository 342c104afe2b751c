using System;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The big view of one card, over the screen, until it is dismissed. On the match screen it shows
/// the card the screen zooms in on (one the opponent has just used, or one the player asked to
/// see), and its dismissal takes the screen back to where it was.
/// </summary>
public class ZoomedCardView : MonoBehaviour
{
	private static ZoomedCardView instance;

	private Card displayedCard;
	private Action onDismiss;
	private bool dismissAllowed = true;
	private bool darkened;
	private bool opponentUsed;

	public static ZoomedCardView Instance
	{
		get
		{
			if (!instance)
				instance = FindObjectOfType<ZoomedCardView>() ?? new GameObject("ZoomedCardView").AddComponent<ZoomedCardView>();
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
		MainGameUIController.UIModeChanged += HandleUIModeChanged;
	}

	private void OnDestroy()
	{
		MainGameUIController.UIModeChanged -= HandleUIModeChanged;
	}

	private void HandleUIModeChanged(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
	{
		if (newMode == MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW || newMode == MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW_NON_BATCHED)
			BringIn(MainGameUIController.Instance.ZoomedCard, false, MainGameUIController.Instance.ReturnToPreviousMode);
	}

	public Card DisplayedCard
	{
		get { return displayedCard; }
	}

	public void BringIn(Card card, bool darken, Action dismissed = null)
	{
		displayedCard = card;
		darkened = darken;
		onDismiss = dismissed;
		gameObject.SetActive(true);
		Debug.Log("Card: " + Translations.GetString(card.NameKey) + " (" + card.CardClass + ")");
	}

	public void Dismiss()
	{
		if (!dismissAllowed || displayedCard == null)
			return;
		displayedCard = null;
		opponentUsed = false;
		Action dismissed = onDismiss;
		onDismiss = null;
		if (dismissed != null)
			dismissed();
	}

	public bool IsDismissInProgress()
	{
		return false;
	}

	public void SetDismissAllowed(bool allowed)
	{
		dismissAllowed = allowed;
	}

	public void DarkenShownCard(bool darken)
	{
		darkened = darken;
	}

	/// <summary>
	/// The card shown is one the opponent has just used.
	/// </summary>
	public void SetOpponentUsed(bool used)
	{
		opponentUsed = used;
	}
}
