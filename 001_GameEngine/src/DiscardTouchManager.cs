/*
 * Keeps one card object per discarded card for each player, in two lists, and shows one list at a
 * time inside a panel that slides between a hidden and a visible position. Graveyard events from
 * both players add, remove and reorder these objects, while UI mode changes open, swap or close
 * the panel through HandleUIModeChanged and SwitchPlayerDiscard, which decide which list activeGOs
 * points at. The shown cards sit under a mover transform that is shifted by whole pages of eight.
 * The animateCards coroutine fans those cards out across the touch collider's width. Player
 * references and graveyard subscriptions are only set in GameStartingHandler, so those handlers
 * run only after the game has started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarbeRio.GameEngine;

/// <summary>
/// Shows the local and the opposing player's discard piles as a paged, scrollable
/// row of cards that slides on and off screen when the UI mode changes.
/// </summary>
public class DiscardTouchManager : MonoBehaviour
{
    /// <summary>
    /// Card width in collider units; it also sets the fan clamp (at most 7.8 and at least 7.8 - 5.2
    /// = 2.6 between cards) and the fixed 2.6 step that paging uses.
    /// </summary>
    private const float cardWidth = 7.8f;
    private const float cardHeight = 7.8f;
	private BoxCollider touchArea;
    private Player localPlayer;
    private Player opposingPlayer;
    private Vector3 visiblePosition;
    private Vector3 hiddenPosition;
    private float selectedCardPreviousDepth;
    private Color backgroundColor;

    public GameObject CardStatPrefab;

    public float timeToMoveOffscreen;

    protected float yOffset = 0.5f;
    /// <summary>
    /// Page size: paging, page lookups and the renderer ranges all divide card indices by this.
    /// </summary>
    protected int cardItemsOnPage = 8;

    /// <summary>
    /// Card objects for the local player's pile; playerGOs maps the local ID here and every other
    /// ID to p2gos.
    /// </summary>
    private List<GameObject> p1gos = new List<GameObject>();
    private List<GameObject> p2gos = new List<GameObject>();
    /// <summary>
    /// Local position where hidden card objects are parked, away from the visible row.
    /// </summary>
    private Vector3 GOinvisiblePosition = new Vector3(250, 0, 0);
    /// <summary>
    /// Points at p1gos or p2gos itself, not a copy, so adding to either list while it is shown
    /// changes what is displayed, and the code compares it to those lists by reference.
    /// </summary>
    private List<GameObject> activeGOs = new List<GameObject>();

    public GameObject targetingHighlightPrefab;
    private List<GameObject> targetingHighlights = new List<GameObject>(8);//database instantiated targeting highlights
    public Transform mover;
    public Transform CardHolder;
    public UIButton buttonScrollLeft;
    public UIButton buttonScrollRight;
    public SpriteText labelDiscard;

    /// <summary>
    /// Index that paging targets; set to the last card when a long pile opens and to a page's first
    /// index when scrolling right.
    /// </summary>
    private int selectedIndex;
    /// <summary>
    /// Page the mover is showing, from 0 up to GetLastPage.
    /// </summary>
    protected int currentPage;
	/// <summary>
	/// True while the panel sits at hiddenPosition; the closing branch of SwitchPlayerDiscard only
	/// runs when this is false.
	/// </summary>
	private bool discardHidden = true;

	/// <summary>
	/// At most one of these two flags is set at a time; RefreshActiveGOs uses them to refuse
	/// switching to the side that is not open, and DiscardedCard uses them to pick which list to
	/// refresh.
	/// </summary>
	private bool playerDiscardOpen = false;
	private bool enemyDiscardOpen = false;

    protected virtual void Awake()
    {
        // The mover scrolls in local space, so parenting it here makes the page scrolling ride
        // along with the panel's slide on and off screen.
        mover.parent = gameObject.transform;
    }

    void Start()
    {
        Game.Instance.GameStarting += GameStartingHandler;
        // The scene position is the hidden position; the visible one differs only in x.
        hiddenPosition = gameObject.transform.position;
        visiblePosition = hiddenPosition;
        visiblePosition.x = -12.75f;

        // Eight highlight objects are pooled once; animateCards reparents them onto card objects
        // and RemoveCardGo detaches them before a card is destroyed.
        for (int i = 0; i < 8; i++)
        {
            targetingHighlights.Add(Instantiate(targetingHighlightPrefab) as GameObject);
            targetingHighlights[i].active = false;
        }

        backgroundColor = new Color(0f, 0f, 0f, 1f);

		MainGameUIController.Instance.SelectedCardChangedEvent += UpdateCardSelection;
        buttonScrollLeft.SetInputDelegate(MoveButtonInput);
        // MoveButtonInput reads this Data string to tell the two buttons apart.
        buttonScrollLeft.Data = "left";
        buttonScrollRight.SetInputDelegate(MoveButtonInput);
        buttonScrollRight.Data = "right";
        
        yOffset = 0;

        SetBarLabel(false);

		// With no cards yet, page 0 is both first and last, so both scroll buttons start disabled.
		SetScrollButtonAvailability();
	}

    private void GameStartingHandler()
    {
        // Players only exist once the game starts, so every graveyard subscription is made here
        // rather than in Start.
        localPlayer = Game.Instance.LocalPlayer;
        opposingPlayer = Game.Instance.OpposingPlayer;

        localPlayer.CardAddedToGraveyardEvent += DiscardedCard;
        localPlayer.CardRemovedFromGraveyardEvent += RemovedCard;
        localPlayer.DiscardPileUpdated += OrderUpdated;

        opposingPlayer.CardAddedToGraveyardEvent += DiscardedCard;
        opposingPlayer.CardRemovedFromGraveyardEvent += RemovedCard;
        opposingPlayer.DiscardPileUpdated += OrderUpdated;

        Game.Instance.TurnChangedEvent += TurnChangeUpdate;
		MainGameUIController.UIModeChanged += HandleUIModeChanged;

		// touchArea is null when no BoxCollider is attached; animateCards then uses zero spacing,
		// which its clamp raises to 2.6.
		touchArea = gameObject.GetComponent<BoxCollider>();
        IfMainGameCard.DragStopped += AnimateCards;

        // For these game types the local player's pile is shown first; otherwise the pile of
        // whoever has the turn.
        if (Game.Instance.Type == Game.GameType.REMOTE || Game.Instance.Type == Game.GameType.FRIEND_MATCH || Game.Instance.Type == Game.GameType.LOCAL_AI)
        {
            activeGOs = playerGOs(Game.Instance.LocalPlayerID);
        }
        else
        {
            activeGOs = playerGOs(Game.Instance.PlayerIDWithTurn);
        }
    }

    private void OnDisable()
    {
        // Each source is checked separately because OnDisable can run before the game started,
        // while localPlayer and opposingPlayer are still null.
        if (Game.Instance != null)
        {
            Game.Instance.TurnChangedEvent -= TurnChangeUpdate;
            Game.Instance.GameStarting -= GameStartingHandler;
        }
        if (MainGameUIController.Instance != null) {
            MainGameUIController.Instance.SelectedCardChangedEvent -= UpdateCardSelection;
        }
        if (localPlayer != null)
        {
            localPlayer.CardRemovedFromGraveyardEvent -= RemovedCard;
            localPlayer.CardAddedToGraveyardEvent -= DiscardedCard;
            localPlayer.DiscardPileUpdated -= OrderUpdated;
        }
        if (opposingPlayer != null)
        {
            opposingPlayer.CardAddedToGraveyardEvent -= DiscardedCard;
            opposingPlayer.CardRemovedFromGraveyardEvent -= RemovedCard;
            opposingPlayer.DiscardPileUpdated -= OrderUpdated;
        }
		MainGameUIController.UIModeChanged -= HandleUIModeChanged;
        IfMainGameCard.DragStopped -= AnimateCards;
    }

	private void HandleUIModeChanged(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
	{
		if (newMode == oldMode) return;

        // Leaving the zoomed card view changes nothing here, so the panel stays as it was before
        // the zoom.
        if (oldMode == MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW) return;

		// The new mode is handled first, then the old one. From DISCARD_PILE to
		// ENEMY_DISCARD_PILE, the first call's RefreshActiveGOs returns early because
		// playerDiscardOpen is still set, but it flips the flags; the old-mode call then takes the
		// pile-to-pile branch, which switches activeGOs to the opposing list, and SetGOsInactive
		// parks the local cards.
		switch (newMode)
		{
            case MainGameUIController.UI_MODE.CARD_INSPECT:
                playerDiscardOpen = false;
                enemyDiscardOpen = false;
                iTween.MoveTo(gameObject, hiddenPosition, timeToMoveOffscreen);
                // Runs SetGOsInactive once the slide has had time to finish, so the cards stay
                // drawn while the panel moves away.
                Invoke("SetGOsInactive", timeToMoveOffscreen);
                break;
			case MainGameUIController.UI_MODE.DISCARD_PILE:
                SwitchPlayerDiscard(true, localPlayer.PlayerID, newMode, oldMode);
                break;
			case MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE:
                SwitchPlayerDiscard(true, opposingPlayer.PlayerID, newMode, oldMode);
                break;
			// Returns before the old-mode switch so entering the zoom does not close the open
			// pile.
			case MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW:
				return;
		}

		switch(oldMode)
		{
			case MainGameUIController.UI_MODE.DISCARD_PILE:
                SwitchPlayerDiscard(false, localPlayer.PlayerID, newMode, oldMode);
                // After the switch call, the closed player's card objects are hidden and parked.
                SetGOsInactive(localPlayer.PlayerID);
                break;
			case MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE:
                SwitchPlayerDiscard(false, opposingPlayer.PlayerID, newMode, oldMode);
                SetGOsInactive(opposingPlayer.PlayerID);
                break;
			case MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW:
				break;
		}
    }

    private void DiscardedCard(Player.PLAYER_ID playerID, Card card)
    {
        if (card == null) return;
        List<GameObject> GOList = playerGOs(playerID);

		// For creatures the discarded card's abilities and effects are cleared and replaced by
		// those of a new card built from the same class and ID; the new card itself is not kept.
		Card copy = CardManager.GetCopyOfCard(Game.Instance, card.CardClass, card.CardID, playerID);
        if (card is Creature)
        {
            card.ClearAllAbilitiesAndEffects();
            card.CopyAbilitiesFrom(copy);
        }
        // Appended at the end, so each list runs in order of discarding until OrderUpdated
        // reorders it.
        GOList.Add(CreateCardGameObject(card));

        if (GOList == activeGOs) //Only want these animations when this is the pile that's currently being displayed.
        {
            // Stopping by name only halts runs that were started by name, so this restart does not
            // cancel runs started with StartCoroutine(animateCards()).
            StopCoroutine("animateCards");
            StartCoroutine("animateCards");
        }

		// Only the pile that is open is refreshed; when neither pile is open nothing is refreshed
		// here.
		if (playerDiscardOpen && !enemyDiscardOpen)
		{
			RefreshActiveGOs(localPlayer.PlayerID);
		}
		else if (enemyDiscardOpen && !playerDiscardOpen)
		{
			RefreshActiveGOs(opposingPlayer.PlayerID);
		}
		SetScrollButtonAvailability();
    }

    private void RemovedCard(Player.PLAYER_ID playerID, Card card)
    {
        if (card == null) return;
        RemoveCardGo(playerID, card);
    }

    private void RemoveCardGo(Player.PLAYER_ID playerID, Card card)
    {
        // Destroy also destroys children, so highlights parented to a card object are detached
        // first to keep all eight in the pool.
        targetingHighlights.ForEach(x => { x.transform.parent = null; });
        foreach (GameObject gameObject in playerGOs(playerID))
        {
            IfCard ifCard = gameObject.GetComponent<IfCard>();
            if (ifCard.Card == card)
            {
                // Cards are matched by reference, so only the exact Card instance is removed;
                // changing the list inside the foreach works only because the loop breaks right
                // after.
                Destroy(gameObject);
                playerGOs(playerID).Remove(gameObject);
                RefreshActiveGOs(playerID);
                break;
            }
        }
        StartCoroutine(animateCards());
    }

    private IEnumerator animateCards()
    {
        yield return new WaitForEndOfFrame(); //Need to wait to make sure it's destroyed

        Vector3 position = Vector3.zero;
        Card selectedCard = MainGameUIController.Instance.SelectedCard();
        bool lastOneSelected = false;
        bool canPlayCardForFree = false;
        bool canDeployUnusually = false;
        //Check if Last one in card array has been selected
        if (NumberOfCards() > 0)
        {
            // When the selected card is the last one, no gap after it is needed, so the plain
            // spacing formula below is used.
            GameObject lastInArray = activeGOs[NumberOfCards() - 1];
            if (lastInArray.GetComponent<IfCard>().Card == selectedCard)
                lastOneSelected = true;
        }

        // check if card is already on the table
        bool isOnTable = false;

        // A creature with a HostNode counts as on the table, and the spacing below then reserves
        // no extra width for it.
        if (selectedCard is Creature && (selectedCard as Creature).HostNode != null)
        {

            isOnTable = true;
        }

        float spacing;
        // With a reserved selected card, collider width minus two card widths is split across n -
        // 2 gaps, else width minus one card across n - 1 gaps. Example: width 60 and 10 cards give
        // (60 - 15.6) / 8 = 5.55 with a selection and (60 - 7.8) / 9 = 5.8 without. With one card
        // and no selection the divisor is 0, which for a collider wider than a card gives
        // infinity, clamped to cardWidth.
        if (touchArea != null && selectedCard != null && !lastOneSelected && !isOnTable)
        {
            Vector3 size = touchArea.size;
            spacing = (size.x - (cardWidth * 2)) / (NumberOfCards() - 2); //Hand is x wide, -7.8 is to deal with the card enlargement
        }
        else if (touchArea != null)
            spacing = (touchArea.size.x - cardWidth) / (NumberOfCards() - 1); //Hand is x wide, -7.8 is to deal with the card enlargement
        else
            spacing = 0;

        // Clamped to 2.6 to 7.8: cards never spread further apart than a full card nor overlap by
        // more than 5.2.
        if (spacing > cardWidth)
            spacing = cardWidth;
        if (spacing < (cardWidth - 5.2f))
            spacing = (cardWidth - 5.2f);
        // The first card's centre sits half a card in from the mover's origin, matching
        // GetPositionForCardItem(0).
        position.x += cardWidth / 2;
        position.z = 1;

        targetingHighlights.ForEach(delegate(GameObject x)
        {
            x.active = false;
        });
        int iHL = 0;

        foreach (GameObject go in activeGOs)
        {
            UIButton button = go.GetComponent<UIButton>();
            Card card = go.GetComponent<IfCard>().Card;

            // Cards being dragged keep their place under the pointer, but the loop still advances
            // position so the rest of the row leaves their slot free.
            if (!button.IsDragging)
            {
                button.isDraggable = false;
                button.CancelFinished();

                //Create and attach (not set position or activate) targeting reticules if card can be played for free or the card is a creature & you can deploy unusually and it is not this target card.
                if ((canPlayCardForFree || card is Creature && canDeployUnusually == true))
                {
                    targetingHighlights[iHL].transform.parent = go.transform;
                    targetingHighlights[iHL].transform.localPosition = new Vector3(0, 0, -.05f);
                    targetingHighlights[iHL].active = false;
                    iHL++;
                }
                if (card == selectedCard)
                {
                    // The selected card is raised by 0.78, and below, the next card starts a full
                    // cardWidth later so nothing overlaps it.
                    position.y = 0.78f;
                    go.transform.localPosition += new Vector3(0, 0, -2);
                    button.isDraggable = false;

                }

                iTween.MoveTo(go, iTween.Hash("position", position, "time", 0.7f, "islocal", true, "easetype", iTween.EaseType.easeOutQuart));
            }
            // Each later card gets a z one lower than the card before, so cards layer in list
            // order.
            position.z -= 1;

            if (card == selectedCard)
            {
                position.x += cardWidth;
                // y goes back to 0 so only the selected card is raised.
                position.y = 0;
                go.transform.localPosition += new Vector3(0, 0, 2);
            }
            else
                position.x += spacing;
        }
    }

	void TurnChangeUpdate(Player.PLAYER_ID playerID)
	{
		// Any selection is cleared on every turn change, before the sound and the pile refresh.
		MainGameUIController.Instance.DeselectAll();

		if (playerID == Game.Instance.LocalPlayerID)
			AudioManager.Instance.PlaySfx(SFX.TurnStart);
		else
			AudioManager.Instance.PlaySfx(SFX.TurnEnd);

		if (Game.Instance.Type == Game.GameType.REMOTE || Game.Instance.Type == Game.GameType.FRIEND_MATCH || Game.Instance.Type == Game.GameType.LOCAL_AI)
			return; //Don't want this updating the discard pile we're looking at in the MiniGraveyard
		// Otherwise the shown pile follows the player whose turn it now is, unless
		// RefreshActiveGOs refuses the switch.
		RefreshActiveGOs(playerID);
	}

    private GameObject CreateCardGameObject(Card card)
    {
        GameObject cardGO = CardToPrefab.GetUIButtonInstance(card);
        cardGO.name = "Discard Pile Card";
        cardGO.transform.parent = mover;
        cardGO.transform.localPosition = Vector3.zero;
        IfMainGameCard mgc = cardGO.GetComponent<IfMainGameCard>();
        mgc.Card = card;
        mgc.IsDiscarded = true;
        cardGO.transform.localPosition = new Vector3(Camera.main.orthographicSize * 2, 0, -5); //Set to offscreen on creation since we don't want to move all the cards ... 
        // Renderers stay off until RefreshActiveGOs or a page range turns them on.
        EnableRenderer(cardGO, false);
        return cardGO;
    }

    private void AnimateCards()
    {
        StartCoroutine(animateCards());
    }

    public void UpdateCardSelection(IfCard card) {
        StartCoroutine(animateCards());
    }

    private List<GameObject> playerGOs(Player.PLAYER_ID playerID)
    {
        // Any ID other than the local one maps to p2gos.
        if (playerID == Game.Instance.LocalPlayerID)
            return p1gos;
        else
            return p2gos;
    }

    /// <summary>
    /// isNewMode true opens a pile; false either swaps directly between the two piles or closes the
    /// open one. Every path ends by recolouring the background and updating the scroll buttons.
    /// </summary>
    private void SwitchPlayerDiscard(bool isNewMode, Player.PLAYER_ID playerID, MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
    {
        if (isNewMode)
        {
            discardHidden = false;
            if (playerID == localPlayer.PlayerID)
            {
                RefreshActiveGOs(playerID);
                backgroundColor = new Color(0.1f, 0.8f, 1f, 1f);
                SetBarLabel(false);
                playerDiscardOpen = true;
                enemyDiscardOpen = false;
            }
            else
            {
                RefreshActiveGOs(playerID);
                backgroundColor = new Color(1f, 0.2f, 0.1f, 1f);
                SetBarLabel(true);
                playerDiscardOpen = false;
                enemyDiscardOpen = true;
            }

            StopCoroutine("animateCards");
            StartCoroutine("animateCards");

            // Piles longer than one page open on the page holding the last entry. Example: 13
            // cards give selectedIndex 12 and page (12 + 1) / 8 = 1, which is also the last page.
            if (NumberOfCards() > cardItemsOnPage)
            {
                selectedIndex = NumberOfCards() - 1;
                ResetCardPositions(selectedIndex);
                MoveListToPage(IndexIsOnPage(selectedIndex), true, false, false);
            }
            // The panel slides in over timeToMoveOffscreen, the same duration used to hide it.
            iTween.MoveTo(gameObject, visiblePosition, timeToMoveOffscreen);
        }
        else if (oldMode == MainGameUIController.UI_MODE.DISCARD_PILE && newMode == MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE)
        {
            RefreshActiveGOs(opposingPlayer.PlayerID);
            if (NumberOfCards() > cardItemsOnPage)
            {
                selectedIndex = NumberOfCards() - 1;
                MoveListToPage(IndexIsOnPage(selectedIndex), true, false, false);
            }
            else
            {
                // Short piles lay every card out from index 0 and send the mover back to page 0.
                ResetPagePosition(false);
            }
            discardHidden = false;
            backgroundColor = new Color(1f, 0.2f, 0.1f, 1f);
            SetBarLabel(true);
            playerDiscardOpen = false;
            enemyDiscardOpen = true;
        }
        else if (newMode == MainGameUIController.UI_MODE.DISCARD_PILE && oldMode == MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE)
        {
            RefreshActiveGOs(localPlayer.PlayerID);
            if (NumberOfCards() > cardItemsOnPage)
            {
                selectedIndex = NumberOfCards() - 1;
                MoveListToPage(IndexIsOnPage(selectedIndex), true, false, false);
            }
            else
            {
                ResetPagePosition(false);
            }
            discardHidden = false;
            backgroundColor = new Color(0.1f, 0.8f, 1f, 1f);
            SetBarLabel(false);
            playerDiscardOpen = true;
            enemyDiscardOpen = false;
        }
        else if (!discardHidden)
        {
            Clean(); //hide cards in our activeGos
            RefreshActiveGOs(playerID);
                iTween.MoveTo(gameObject, hiddenPosition, timeToMoveOffscreen);
            Invoke("SetGOsInactive", timeToMoveOffscreen);
            // The mover returns to page 0 so a short pile opened next starts on the first page.
            MoveListToPage(0, true, false, false, false);
            discardHidden = true;
            playerDiscardOpen = false;
            enemyDiscardOpen = false;
        }

        // The background child is looked up by name each time the colour changes.
        PackedSprite background = gameObject.transform.FindChild("Discard Background").GetComponent<PackedSprite>();
        if (background != null)
        {
            background.SetColor(backgroundColor);
        }
        SetScrollButtonAvailability();
    }

    //if they are trying to view the current selected side then we dont need to switch
    private void RefreshActiveGOs(Player.PLAYER_ID playerID)
    {
		// In LOCAL_AI and TUTORIAL games P1 is treated as the player's side and P2 as the enemy's;
		// otherwise the local and opposing IDs are used. Either way, while one pile is open a
		// request for the other side is ignored.
		if (Game.Instance.Type == Game.GameType.LOCAL_AI || Game.Instance.Type == Game.GameType.TUTORIAL)
		{
        if (enemyDiscardOpen && playerID == Player.PLAYER_ID.P1 || playerDiscardOpen && playerID == Player.PLAYER_ID.P2)
            {
            return;
			}
		}
		else
		{
            if (enemyDiscardOpen && localPlayer.PlayerID == playerID || playerDiscardOpen && opposingPlayer.PlayerID == playerID)
            {
                return;
            }
        }

        // Only the other player's objects are parked; the requested list then becomes activeGOs
        // and its objects are shown and reparented to the mover.
        if (playerID == localPlayer.PlayerID)
        {
            SetGOsInactive(opposingPlayer.PlayerID);
        }
        else
        {
            SetGOsInactive(localPlayer.PlayerID);
        }
        activeGOs = playerGOs(playerID);
        
        foreach (GameObject go in activeGOs)
        {
            EnableRenderer(go, true);
			go.transform.parent = mover; //updates which graveyard it should be displaying ..
        }
    }

    private void OrderUpdated(Player.PLAYER_ID playerID)
    {
        List<GameObject> GOList = playerGOs(playerID);
        int i = 0;
        // Moves each object to its card's graveyard index, then reverses. Example: graveyard [A,
        // B, C] with list [C, A, B] becomes [A, C, B], then [A, B, C], then [C, B, A]. Cards are
        // matched by CardID, so copies sharing an ID are interchangeable here.
        foreach (Card card in Game.Instance.PlayerWithID(playerID).Graveyard.cards)
        {
            foreach (GameObject go in GOList)
            {
                if (card.CardID == go.GetComponent<IfCard>().Card.CardID && i != GOList.IndexOf(go)) //Only care if the indexes are different
                {
                    // The list is changed inside its own foreach, which works only because of the
                    // break that follows.
                    GOList.RemoveAt(GOList.IndexOf(go));
                    GOList.Insert(i, go);
                    break;
                }
            }
            i++;
        }
        GOList.Reverse();
        RefreshActiveGOs(playerID);
        StartCoroutine(animateCards());
    }

    /// <summary>
    /// Counts the shown list; every paging and spacing calculation goes through this, and a null
    /// list counts as empty.
    /// </summary>
    public int NumberOfCards()
    { 
        int cardCount = 0;
        if (activeGOs != null)
            cardCount = activeGOs.Count;
        return cardCount;
    }

    /// <summary>
    /// Jumps the mover to page 0 without animation and lays every card out at its paging position.
    /// </summary>
    public virtual void Clean()
    {
        selectedIndex = 0;
        MoveListToPage(0, false, true, true, false);
        ResetCardPositions(0);
    }

    public void SetPositionForCardItem(GameObject go, int index)
    {
        Vector3 pos = GetPositionForCardItem(index);
        go.transform.localPosition = pos;
    }

    public Vector3 GetPositionForCardItem(int index)
    {
        // x = cardWidth / 2 + index * 2.6, the tightest spacing the fan allows. Example: index 8
        // gives 3.9 + 20.8 = 24.7.
        Vector3 pos = new Vector3(((cardWidth / 2) + (index) * (cardWidth - 5.2f)), 0, 0);
        return pos;
    }

    public void MoveButtonInput(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            // Any Data other than "left" scrolls right.
            if (ptr.targetObj.Data.Equals("left"))
            {
                MoveLeft();
            }
            else
            {
                MoveRight();
            }
        }
    }

    public void SetBarLabel(bool isOpponent)
    {
        if (isOpponent)
        {
            labelDiscard.Text = Translations.GetString(1643);// "Enemy Discard Pile";
        }
        else
        {
            labelDiscard.Text = Translations.GetString(1201);// "Your Discard Pile";
        }
    }

    public void SetScrollButtonAvailability()
    {
        // With eight or fewer cards page 0 is both first and last, so both buttons end up
        // disabled.
        int lastPage = GetLastPage();
        if (currentPage == lastPage)
        {
            buttonScrollRight.controlIsEnabled = false;
        }
        else
        {
            buttonScrollRight.controlIsEnabled = true;
        }
        if (currentPage == 0)
        {
            buttonScrollLeft.controlIsEnabled = false;
        }
        else
        {
            buttonScrollLeft.controlIsEnabled = true;
        }
    }

    public bool IsPageEmpty(int page)
    {
        // True only for a page past the last one; a negative page clamps upwards and so counts as
        // not empty.
        if (ClampPage(page) < page)
        {
            return true;
        }
        return false;
    }

    public int GetPage(int changePages)
    {
        // The result always lies within 0 to GetLastPage.
        int page = currentPage + changePages;
        page = ClampPage(page);
        return page;
    }

    public int GetCurrentPage()
    {
        return currentPage;
    }
    public int ClampPage(int page)
    {
        // Pages below 0 become 0 and pages above the last become the last.
        int lastPage = GetLastPage();
        if (page < 0)
        {
            page = 0;
        }
        else
        if (page > lastPage)
        {
            page = lastPage;
        }
        return page;
    }

    public int IndexIsOnPage(int index)
    {
        //what page is this index on?
        int page = (index + 1) / cardItemsOnPage;
        // Same as index / 8 for index 0 or more: index 7 gives 8 / 8 = 1, minus 1 for the exact
        // multiple, so page 0; index 8 gives 9 / 8 = 1.
        if ((index + 1) % cardItemsOnPage == 0)
        {
            page -= 1;
        }
        page = ClampPage(page);
        return page;
    }

    public int GetLastPage()
    {
        int nOC = NumberOfCards();
        // Examples: 0 cards give page 0, 8 give 8 / 8 = 1 minus 1 = 0, 9 give 1, 16 give 1.
        int page = nOC / cardItemsOnPage;
        if (nOC % cardItemsOnPage == 0 && page > 0)
        {
            //this page is full exactly so we need to minus one so we arent displaying at a page that has no cards on it
            page -= 1;
        }
        return page;
    }

    public void ResetCardPositions(int startIndex)
    {
        // Places each card from startIndex on at the fixed paging step, replacing any fan layout
        // from animateCards.
        for (int i = startIndex; i < NumberOfCards(); i++)
        {
            SetPositionForCardItem(activeGOs[i], i);
        }
    }

    public void ResetPagePosition(bool hide)
    {
        // Lays the whole list out from index 0 and animates the mover back to page 0.
        selectedIndex = 0;
        ResetCardPositions(0);
        MoveListToPage(0, true, hide, false, false);
    }

    public void MoveLeft()
    {
        // Already on page 0, so there is nothing to scroll.
        int newPage = GetPage(-1);
        if (newPage == currentPage)
        {
            return;
        }
        selectedIndex = newPage * cardItemsOnPage;
        selectedIndex = -1;
        // Enabling from the current page to the target keeps both pages drawn while the mover
        // slides.
        MoveListToPage(GetPage(-1), true, false, true, true);
    }

    public void MoveRight()
    {
        int newPage = GetPage(1);
        if (newPage == currentPage)
        {
            return;
        }
        // selectedIndex becomes the first index of the new page.
        selectedIndex = newPage * cardItemsOnPage;
        MoveListToPage(GetPage(1), true, false, false, true);
    }

    public void MoveListToPage(int page, bool animate, bool hide, bool isLeftMove)
    {
        MoveListToPage(page, animate, hide, isLeftMove, false);
    }

    /// <summary>
    /// Turns on renderers for the target page, or for the span between current and target page,
    /// records the page, then moves the mover so that page's first card lands where card 0 sits at
    /// x = cardWidth / 2.
    /// </summary>
    public void MoveListToPage(int page, bool animate, bool hide, bool isLeftMove, bool activeFromCurrentPage)
    {
        if (activeFromCurrentPage)
        {
            SetCardItemsActiveOnPages(currentPage, page);
        }
        else
        {
            SetCardItemsActiveOnPage(page);
        }

        currentPage = page;

        // If the page starts past the end of the list, the previous page's start is used.
        int listIndex = page * cardItemsOnPage;
        if (listIndex >= NumberOfCards())
        {
            listIndex = (page - 1) * cardItemsOnPage;
        }

        Vector3 pos = Vector3.zero;
        if (NumberOfCards() > 0)
        {
            // x = -(3.9 + listIndex * 2.6) + 3.9 = -listIndex * 2.6. Example: page 1 gives
            // listIndex 8 and mover x = -20.8.
            pos = new Vector3(-GetPositionForCardItem(listIndex).x + (cardWidth/2), 0, 0);
        }
        if (animate)
        {
            MoveListToPosition(pos);
        }
        else
        {
            InstantMoveListToPosition(pos);
        }

        SetScrollButtonAvailability();
    }
    
    public void MoveListToPosition(Vector3 pos)
    {
        // oncomplete calls SetCardItemsActiveOnCurrentPage by name on this object when the 0.5 s
        // tween ends, narrowing the drawn cards to the final page, so that method must keep its
        // name.
        Hashtable ht = iTween.Hash("position", pos, "islocal", true, "time", 0.5f,"oncomplete","SetCardItemsActiveOnCurrentPage","oncompletetarget",gameObject);
        iTween.MoveTo(mover.gameObject, ht);
    }

    public void InstantMoveListToPosition(Vector3 pos)
    {
        mover.localPosition = pos;
    }

    //similar to the discard of cards .. show the cards on this page
    public void SetCardItemsActiveOnCurrentPage()
    {
        SetCardItemsActiveOnPage(currentPage);
    }

    public void SetCardItemsActiveOnPage(int page)
    {
        // Draws the page plus three cards before it and two after it; page 1 covers indices 5 to
        // 17 inclusive and every other card is hidden.
        int startIndex = (page * cardItemsOnPage) - 3;
        int endIndex = (page * cardItemsOnPage) + cardItemsOnPage + 1;
        SetCardItemsActive(startIndex, endIndex, true);
    }

    // Hides and shows cards on specific pages
    public void SetCardItemsActiveOnPages(int page1, int page2)
    {
        int startIndex = 0;
        int endIndex = 0;
        if (page1 < page2)
        {
            // Spans from one card before the lower page to two cards after the higher page.
            // Example: pages 0 and 1 give -1 to 17.
            startIndex = (page1 * cardItemsOnPage) - 1;
            endIndex = (page2 * cardItemsOnPage) + cardItemsOnPage + 1;
        }
        else
        {
            startIndex = (page2 * cardItemsOnPage) - 1;
            endIndex = (page1 * cardItemsOnPage) + cardItemsOnPage + 1;
        }
        SetCardItemsActive(startIndex, endIndex, true);
    }

    public void SetCardItemsActive(int startIndex, int endIndex, bool active)
    {
        int size = activeGOs.Count;

        // An empty list has nothing to show or hide.
        if (size == 0)
        {
            return;
        }

        for (int i = 0; i < size; i++)
        {
            GameObject go = activeGOs[i];
            // The range is inclusive at both ends and may run past the list; indices outside it
            // get the opposite state, so calling with true hides every other card.
            if (i >= startIndex && i <= endIndex)
            {
                EnableRenderer(go, active);
            }
            else
            {
                EnableRenderer(go, !active);
            }
        }
    }

    private void SetGOsInactive()
    {
        // Parameterless form, run by Invoke after the slide out: parks every list except the one
        // currently shown.
        if (activeGOs != p1gos)
        {
            foreach (GameObject go in p1gos)
            {
                EnableRenderer(go, false);
                go.transform.localPosition = GOinvisiblePosition;
            }
        }
        if (activeGOs != p2gos)
        {
            foreach (GameObject go in p2gos)
            {
                EnableRenderer(go, false);
                go.transform.localPosition = GOinvisiblePosition;
            }
        }
    }

    private void SetGOsInactive(Player.PLAYER_ID playerID)
    {
        // The local player's objects live in p1gos, matching playerGOs.
        if (playerID == localPlayer.PlayerID)
        {
            foreach (GameObject go in p1gos)
            {
                EnableRenderer(go, false);
                go.transform.localPosition = GOinvisiblePosition;
            }
        }
        else
        {
            foreach (GameObject go in p2gos)
            {
                EnableRenderer(go, false);
                go.transform.localPosition = GOinvisiblePosition;
            }
        }
    }

    private void EnableRenderer(GameObject go, bool enable)
    {
        // Recurses through children first, so the whole card hierarchy is toggled; the object's
        // own renderer is switched only if it has one.
        foreach (Transform child in go.transform)
        {
            EnableRenderer(child.gameObject, enable);
        }

        if (go.renderer != null)
        {
            go.renderer.enabled = enable;
        }
    }
}
