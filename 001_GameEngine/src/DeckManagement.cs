/*
 * Deck editor state. Events are routed into DeckEditor sub-states, and Back steps out one
 * sub-state at a time. Before the shop opens, it records the two views' current pages, whether
 * influence is being bought, and the zoomed card's class.
 */
using GarbeRio.Extraordinaries.Server;

public class DeckManagement : State 
{
	public DeckData deckBeingEdited;
	public bool buyInfluence;
	/// <summary>
	/// The page and card fields hold -1 until a shop trigger fills them from the editor's views.
	/// </summary>
	public int deckEditViewPage = -1;
	public int cardPoolViewPage = -1;
	public int selectedCard = -1;

	public DeckManagement()
	{
		state = STATES.DeckManagement;
	}

	protected override void Trigger_Back()
	{
		// Back from MAIN releases the editor and leaves the screen. From CREATE_NEW or DELETE it
		// returns to MAIN, and while EDITING the editor's ExitMenu handles leaving. Any other
		// sub-state ignores Back.
		switch (DeckEditor.Instance.SubState)
		{
		case DeckEditor.SUB_STATE.MAIN:
			DeckEditor.Release();
			if (StateMachine.PreviousState != STATES.Null)
			{
				StateMachine.ChangeToPreviousState();
			}
			else
			{
				StateMachine.ChangeState(STATES.MainMenu);
			}
			break;
		case DeckEditor.SUB_STATE.CREATE_NEW:
			DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.MAIN);
			break;
		case DeckEditor.SUB_STATE.EDITING:
			DeckEditor.Instance.ExitMenu();
			break;
		case DeckEditor.SUB_STATE.DELETE:
			DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.MAIN);
			break;
		}
	}
	
	protected override void Trigger_CreateNewDeck()
	{
		DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.CREATE_NEW);
	}

	protected override void Trigger_SymbolSelected()
	{
		DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.EDITING);
	}

	protected override void Trigger_EditDeck()
	{
		DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.EDITING);
	}
	
	protected override void Trigger_DeleteDeck()
	{
		DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.DELETE);
	}

	protected override void Trigger_ShopScreen()
	{
		deckEditViewPage = DeckEditor.Instance.deckEdit.GetCurrentPage();
		cardPoolViewPage = DeckEditor.Instance.cardPoolEdit.GetCurrentPage();
		buyInfluence = false;
		selectedCard = -1;
		DeckEditor.Instance.deckEdit.IsDeckChanged();
		StateMachine.ChangeState(STATES.ShopScreen);
	}

	protected override void Trigger_ShopScreenInfluence()
	{
		deckEditViewPage = DeckEditor.Instance.deckEdit.GetCurrentPage();
		cardPoolViewPage = DeckEditor.Instance.cardPoolEdit.GetCurrentPage();
		buyInfluence = true;
		// Only the influence path records a card, taking the class of the card in the zoomed view.
		// The plain shop path resets it to -1.
		selectedCard = DeckEditor.Instance.zoomedCardView.DisplayedCard.CardClass;
		DeckEditor.Instance.deckEdit.IsDeckChanged();
		StateMachine.ChangeState(STATES.ShopScreen);
	}
}
