/*
 * Lays out each player's hand of card objects under this object, one list per player, and tweens
 * them into a row after draws into the shown hand, removals, selection changes and finished drags.
 * Start creates a pool of highlight objects and subscribes to selection events.
 * GameStartingHandler, which reads the game's players, then subscribes to draw, removal, turn and
 * UI-mode events and picks which list is shown. Every relayout goes through the animateCards
 * coroutine, which sizes the gaps from the collider width and greys out cards that cannot be
 * played now. The whole hand moves off to the left during discard-pile and inspect modes and comes
 * back when they end.
 */
using UnityEngine;
using System.Collections;
using GarbeRio.GameEngine;
using System.Collections.Generic;
using System;

public class HandTouchManager : MonoBehaviour {
	
	/// <summary>
	/// Card objects for the P1 and P2 hands, in left-to-right layout order; playerGOs sends any ID
	/// other than P1 to the second list.
	/// </summary>
	List<GameObject> p1gos=new List<GameObject>();
	List<GameObject> p2gos=new List<GameObject>();
	
	public GameObject CardStatPrefab;
	
	/// <summary>
	/// Card footprint in this object's local units, used both as the width kept free beside a
	/// selected card and as the upper limit on spacing.
	/// </summary>
	private const float cardWidth = 7.8f;
	private const float cardHeight = 7.8f;
	
	/// <summary>
	/// The list that animateCards lays out: set at game start, and swapped on each turn change only
	/// in game types not listed in GameStartingHandler.
	/// </summary>
	List<GameObject> activeGOs;
	
	/// <summary>
	/// Collider on this object; its size.x is the width the hand is spread across.
	/// </summary>
	BoxCollider touchArea;
	
	Player localPlayer;
	Player opposingPlayer;
	
	public float timeToMoveOffscreen;
	Vector3 visiblePosition;
	/// <summary>
	/// hiddenPosition keeps the start position's y and z but uses x = -2.1 × orthographicSize, e.g.
	/// -21 for a camera size of 10.
	/// </summary>
	Vector3 hiddenPosition;
	
	// For Selected Card Depth Purposes
	private float selectedCardPreviousDepth = 0.0f;
	
	// For TARGETING HIGHLIGHTS
	public GameObject targetingHighlightPrefab;
	/// <summary>
	/// Highlight pool filled in Start; animateCards hands highlights out from index 0 and parents
	/// them onto card objects.
	/// </summary>
	List<GameObject> targetingHighlights = new List<GameObject>(8);
	
	/// <summary>
	/// Records that the tutorial highlight event was subscribed, so OnDisable removes only that
	/// subscription.
	/// </summary>
	bool isTutorial = false;
	
	void Start()
	{
		// Start only registers for GameStarting; subscriptions that need the game's players wait
		// for that handler.
		Game.Instance.GameStarting += GameStartingHandler;
		
		visiblePosition = this.gameObject.transform.position;
		hiddenPosition = visiblePosition;
		hiddenPosition.x = -(Camera.main.orthographicSize * 2.1f);
		
		// MAX_HAND_SIZE highlights, so at most that many free-play cards in one layout get one.
		for (int i = 0; i < GameConstants.MAX_HAND_SIZE; i++)
		{
			targetingHighlights.Add(Instantiate(targetingHighlightPrefab) as GameObject);
			targetingHighlights[i].active = false;
		}
		
		if (TutorialManager.GameStarted) 
		{
			TutorialUIController.ShowTargetingHighlightEvent += ShowTargetingHighlightHandler;
			isTutorial = true;
		}
		
		// Any change of selected card triggers a relayout so the selected card can be raised and
		// given extra room.
		MainGameUIController.Instance.SelectedCardChangedEvent += UpdateCardSelection;
	}
	
	void GameStartingHandler()
	{
		localPlayer = Game.Instance.LocalPlayer;
		opposingPlayer = Game.Instance.OpposingPlayer;
		
		// Opponent hand objects are only created and removed in LOCAL_AI games; otherwise only the
		// local player's hand is tracked.
		localPlayer.CardRemovedFromHandEvent += RemoveCardGo;
		
		if (Game.Instance.Type==Game.GameType.LOCAL_AI) 
		{
			opposingPlayer.CardRemovedFromHandEvent += RemoveCardGo;
		}
		
		Game.Instance.TurnChangedEvent+=TurnChangeUpdate;
		MainGameUIController.UIModeChanged+=HandleUIModeChanged;
		
		localPlayer.DrewCardFromDeckEvent+=DrewCard;
		
		if (Game.Instance.Type==Game.GameType.LOCAL_AI) 
		{
			opposingPlayer.DrewCardFromDeckEvent+=DrewCard;
		}
		
		touchArea = this.gameObject.GetComponent<BoxCollider>();
		
		IfMainGameCard.DragStopped += AnimateCards;
		
		// In these types the shown list stays the local player's for the whole game;
		// TurnChangeUpdate returns early for the same set.
		if (Game.Instance.Type == Game.GameType.REMOTE 
			|| Game.Instance.Type == Game.GameType.FRIEND_MATCH 
			|| Game.Instance.Type == Game.GameType.LOCAL_AI 
			|| Game.Instance.Type == Game.GameType.TUTORIAL) 
		{
			activeGOs = playerGOs(Game.Instance.LocalPlayerID);
		}
		else
		{
			activeGOs = playerGOs(Game.Instance.PlayerIDWithTurn);
		}
	}
	
	/// <summary>
	/// Undoes the subscriptions from Start and GameStartingHandler; removing a handler that was
	/// never added has no effect in C#, and the null guards skip owners that are already gone.
	/// </summary>
	void OnDisable() 
	{
		if (Game.Instance != null) 
		{
			Game.Instance.TurnChangedEvent-=TurnChangeUpdate;
			Game.Instance.GameStarting -= GameStartingHandler;
			
			if (Game.Instance.Type==Game.GameType.LOCAL_AI) 
			{
				opposingPlayer.CardRemovedFromHandEvent -= RemoveCardGo;
			}
			
			if (Game.Instance.Type==Game.GameType.LOCAL_AI) 
			{
				opposingPlayer.DrewCardFromDeckEvent-=DrewCard;
			}
		}
		
		if (MainGameUIController.Instance != null)
		{
			MainGameUIController.Instance.SelectedCardChangedEvent-=UpdateCardSelection;
		}
		
		if (localPlayer != null)
		{
			localPlayer.CardRemovedFromHandEvent-=RemoveCardGo;
			localPlayer.DrewCardFromDeckEvent-=DrewCard;
		}
		
		if (isTutorial == true) 
		{
			TutorialUIController.ShowTargetingHighlightEvent -= ShowTargetingHighlightHandler;
			isTutorial = false;
		}
		
		MainGameUIController.UIModeChanged-=HandleUIModeChanged;
		IfMainGameCard.DragStopped -= AnimateCards;
	}
	
	/// <summary>
	/// Entering a discard-pile or inspect mode hides the hand and returns; entering zoomed view
	/// returns without moving. Any other new mode shows the hand only if the old mode was one of
	/// the three hiding modes, e.g. CARD_INSPECT to NORMAL shows it, ZOOMED_CARD_VIEW to NORMAL
	/// leaves it where it is.
	/// </summary>
	private void HandleUIModeChanged(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
	{
		if(newMode != oldMode)
		{
			switch(newMode)
			{
			case MainGameUIController.UI_MODE.DISCARD_PILE:
				iTween.MoveTo(this.gameObject, hiddenPosition, timeToMoveOffscreen);
				return;
				
			case MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE:
				iTween.MoveTo(this.gameObject, hiddenPosition, timeToMoveOffscreen);
				return;
				
			case MainGameUIController.UI_MODE.CARD_INSPECT:
				iTween.MoveTo(this.gameObject, hiddenPosition, timeToMoveOffscreen);
				return;
				
			case MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW:
				return;
			}
			
			switch(oldMode)
			{
			case MainGameUIController.UI_MODE.DISCARD_PILE:
				iTween.MoveTo(this.gameObject, visiblePosition, timeToMoveOffscreen);
				break;
				
			case MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE:
				iTween.MoveTo(this.gameObject, visiblePosition, timeToMoveOffscreen);
				break;
				
			case MainGameUIController.UI_MODE.CARD_INSPECT:
				iTween.MoveTo(this.gameObject, visiblePosition, timeToMoveOffscreen);
				break;
			}
		}
	}
	
	/// <summary>
	/// Null cards are ignored. The new object is appended, so it is laid out rightmost.
	/// StopCoroutine with a string stops only runs started by name, so this cancels an earlier
	/// draw-triggered layout but not runs started by AnimateCards, UpdateCardSelection or
	/// RemoveCardGo.
	/// </summary>
	void DrewCard (Player.PLAYER_ID playerID,Card card)
	{
		if(card==null) return;
		List<GameObject> l=playerGOs(playerID);
		l.Add(CreateCardGameObject(card));
		if(l==activeGOs) {
			StopCoroutine("animateCards");
			StartCoroutine("animateCards");
		}
	}
	
	System.Collections.IEnumerator animateCards()
	{
		// The layout runs at the end of the current frame, after this frame's list and selection
		// changes.
		yield return new WaitForEndOfFrame();
		
		Vector3 position=Vector3.zero;
		
		Card selectedCard=MainGameUIController.Instance.SelectedCard();
		bool lastOneSelected=false;
		
		Player.PLAYER_ID whoseCards=Player.PLAYER_ID.P1;
		bool canPlayCardForFree=false;
		bool canDeployUnusually = false;
		// The free-play and unusual-deploy flags come from the owner of the last card and are
		// applied to every card in the list.
		if (activeGOs!=null && activeGOs.Count > 0)
		{
			var lastInArray = activeGOs[activeGOs.Count-1];
			
			if (lastInArray.GetComponent<IfCard>().Card == selectedCard)
			{
				lastOneSelected=true;
			}	
			
			whoseCards = lastInArray.GetComponent<IfCard>().Card.Owner;
			
			if (Game.Instance != null)
			{
				canPlayCardForFree = Customization.CanPlayCardForFree(Game.Instance,whoseCards);
				canDeployUnusually = Customization.CanDeployNextToFriendlies(Game.Instance, whoseCards);
			}
		}
				
		bool isOnTable=false;
		
		// A selected creature that already has a host node is on the board, not in the hand, so no
		// extra room is kept for it.
		if(selectedCard is Creature && (selectedCard as Creature).HostNode!=null) 
		{
			isOnTable=true;
		}
		
		float spacing;
		
		// A selected card that is not the last one takes a full cardWidth, so the other cards
		// share the width minus two cards across Count-2 gaps: width 40 with 6 cards gives
		// (40-15.6)/4 = 6.1. Otherwise Count-1 gaps share the width minus one card: (40-7.8)/5 =
		// 6.44.
		if (selectedCard != null && !lastOneSelected && !isOnTable)
		{
			Vector3 touchSize = touchArea.size;
			spacing = ((touchSize.x - (cardWidth * 2.0f)) / (this.activeGOs.Count - 2));
		}
		else
			spacing = (touchArea != null) ? (touchArea.size.x - cardWidth) / (activeGOs.Count - 1) : 0.0f;
		
		// The cap keeps short hands edge to edge from the left: 3 cards in width 40 would get 16.1
		// and are clamped to 7.8.
		if (spacing > cardWidth)
			spacing = cardWidth;
		
		position.x += cardWidth / 2.0f; // Take into account the first card's space for left/right alignment
		
		// All highlights start the pass off, so only cards that qualify in this pass keep one.
		targetingHighlights.ForEach(x => x.active = false);
		
		int iHL = 0;
		
		if (activeGOs != null)
		{
		foreach(var go in activeGOs)
		{
			UIButton button = go.GetComponent<UIButton>();
			Card card = go.GetComponent<IfCard>().Card;
			
			// Cards being dragged keep their position, but the running position still advances
			// past them, so the others leave their slot free.
			if (!button.IsDragging)
			{
				button.isDraggable=true;
				button.CancelFinished();
				
				//HIGHLIGHT UNUSUALLY DEPLOYABLE CARDS (probably just the venosect)
				if (((canPlayCardForFree) || ((card is Creature) && canDeployUnusually)) && iHL < targetingHighlights.Count)
				{
					// One highlight per free-play card, taken from the front of the pool in order,
					// while the pool lasts.
					targetingHighlights[iHL].transform.parent = go.transform;
					targetingHighlights[iHL].transform.localPosition = new Vector3(0.0f, 0.0f, -0.05f);
					targetingHighlights[iHL].active = true;
					++iHL;
				}
				
				// The selected card's target is raised by cardHeight/10 = 0.78; position.y goes
				// back to 0 after this card, so the later cards sit level.
				if (card == selectedCard)
				{
					position.y = cardHeight / 10.0f;
					go.transform.localPosition += new Vector3(0.0f, 0.0f, -2.0f);
					
					// The tutorial's named card is pushed further forward, and the 7-unit z offset
					// stays in position for every card after it.
					if (TutorialManager.GameStarted && go == GameObject.Find(TutorialUIController.Instance.handCardHax))
					{
						go.transform.localPosition += new Vector3(0.0f, 0.0f, -10.0f);
						position.z -= 7.0f; 
					}
					
					
					button.isDraggable=true;
					
					// A spell that can be activated now takes highlight 0 unless free play is on;
					// reusing index 0 pulls that highlight off any card that held it before.
					if(card is Spell && Customization.CanActivateSpell(card.Game,card.Game.LocalPlayerID,card as Spell) && !canPlayCardForFree)
					{
						targetingHighlights[0].transform.parent = go.transform;
						targetingHighlights[0].transform.localPosition = new Vector3(0.0f, 0.0f, -0.05f);
						targetingHighlights[0].active = true;
					}
				}
				
				//TUTORIAL LOGIC
				if ((TutorialManager.GameStarted 
					&& TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1
					&& Game.Instance.TurnNumber == 1)
					||
					(TutorialManager.GameStarted 
					&& TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1
					&& Game.Instance.TurnNumber == 3)
					||
					(TutorialManager.GameStarted 
					&& TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_2
					&& Game.Instance.TurnNumber < 10
					&& TutorialUIController.Instance.TurnPart < 3)
					||
					(TutorialManager.GameStarted 
					&& TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_3
					&& Game.Instance.TurnNumber == 1
					&& (TutorialUIController.Instance.TurnPart == 5
					|| TutorialUIController.Instance.TurnPart == 8)))
				{
					targetingHighlights[0].transform.parent = go.transform;
					targetingHighlights[0].transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
					targetingHighlights[0].active = true;
				}
				
				//CARD PLAYABILITY CHECK
				if (!Customization.CanHandCardBePlayed(Game.Instance,card,Game.Instance.PlayerIDWithTurn)
					||Game.Instance.PlayerIDWithTurn!=Game.Instance.LocalPlayerID)
				{
					go.BroadcastMessage("SetColor",new Color(0.3f, 0.3f, 0.3f, 1.0f));
					button.IsDraggable = false;
				}
				else
				{
					go.BroadcastMessage("SetColor",new Color(1.0f, 1.0f, 1.0f, 1.0f));
				}
				
			iTween.MoveTo(go, iTween.Hash("position", position, "time", 0.7f, "islocal", true, "easetype", iTween.EaseType.easeOutQuart));
			}
			
			// Each later card's z is 1 lower than the one before, so every card gets its own
			// depth.
			position.z -= 1.0f;
			
			// The card after the selected one starts a full cardWidth further right instead of one
			// spacing step.
			if (card == selectedCard)
			{
				position.x += cardWidth;
				position.y = 0.0f;
				
				go.transform.localPosition += new Vector3(0.0f, 0.0f, 2.0f);
			}
			else
			{
				position.x += spacing;
			}
		}
		}
	}
	
	/// <summary>
	/// Clears the selection and plays the turn start or end sound. For the listed types it stops
	/// there; otherwise it deactivates the old list's objects and activates the list of the player
	/// whose turn begins, without a relayout.
	/// </summary>
	void TurnChangeUpdate (Player.PLAYER_ID playerID) 
	{
		MainGameUIController.Instance.DeselectAll();
		
		if (playerID == Game.Instance.LocalPlayerID) 
		{
			AudioManager.Instance.PlaySfx(SFX.TurnStart);
		} 
		else 
		{
			AudioManager.Instance.PlaySfx(SFX.TurnEnd);
		}
		
		// Local and Remote games support interactions with opponent preview so
		// we keep all go's active.
		if(Game.Instance.Type == Game.GameType.REMOTE 
			|| Game.Instance.Type == Game.GameType.FRIEND_MATCH 
			|| Game.Instance.Type == Game.GameType.LOCAL_AI 
			|| Game.Instance.Type == Game.GameType.TUTORIAL) 
		{
			return;
		}
		
		if(activeGOs!=null) foreach(GameObject go in activeGOs) 
		{
			go.SetActiveRecursively(false);
		}
		
		activeGOs=playerGOs(playerID);
		
		foreach(GameObject go in activeGOs) 
		{
			go.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// The zero position is overwritten at once: the card starts at x = 2 × orthographicSize, z =
	/// -5, so the first layout tween moves it in from the right.
	/// </summary>
	private GameObject CreateCardGameObject(Card card)
	{
		var CardGO=CardToPrefab.GetUIButtonInstance(card);
		CardGO.transform.parent=this.gameObject.transform;
		CardGO.transform.localPosition=Vector3.zero;
		
		CardGO.GetComponent<IfCard>().Card=card;
		CardGO.transform.localPosition = new Vector3((Camera.main.orthographicSize*2.0f), 0.0f, -5.0f);
		
		return CardGO;
	}
	
	void AnimateCards() 
	{
		StartCoroutine(animateCards());
	}
	
	public void UpdateCardSelection(IfCard card) 
	{
		StartCoroutine(animateCards());
	}
	
	/// <summary>
	/// Highlights are unparented first so that destroying a card object does not also destroy a
	/// pooled highlight attached to it. Only the first object holding the card is removed, and the
	/// break right after Remove keeps the foreach from going on over the changed list.
	/// </summary>
	void RemoveCardGo(Player.PLAYER_ID playerID,Card card)
	{
		targetingHighlights.ForEach(x => x.transform.parent = null);
		
		foreach(GameObject go in playerGOs(playerID))
		{
			IfCard go_card=go.GetComponent<IfCard>();
			if(go_card.Card==card)
			{
				Destroy(go);
				playerGOs(playerID).Remove(go);
				break;
			}
		}
		StartCoroutine(animateCards());
	}
	
	/// <summary>
	/// Any ID other than P1 returns the P2 list.
	/// </summary>
	List<GameObject> playerGOs(Player.PLAYER_ID playerID) {
	
		if(playerID==Player.PLAYER_ID.P1) return p1gos;
		else return p2gos;
	
	}
	
	/// <summary>
	/// Tutorial hook that places highlight 0 just in front of the given object; the next layout
	/// pass turns it off again.
	/// </summary>
	void ShowTargetingHighlightHandler(GameObject go)
	{
		targetingHighlights[0].transform.parent = go.transform;
		targetingHighlights[0].transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
		targetingHighlights[0].active = true;
	}
}
