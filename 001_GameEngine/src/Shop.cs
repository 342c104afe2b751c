/*
 * Runs the in-game store screen, with the MonoBehaviour most recently woken reachable through
 * Shop.Instance. It swaps one scroll list between sub-screens: the main menu, boosters, decks,
 * playsets, heroes, vouchers, the sell-back collection and influence packs. Each switch goes
 * through changeSubState, which clears the list and then either fills it at once or sends a server
 * request, shows the loader and records the awaited sub-state in waitingToMoveToState. Each reply
 * handler ignores replies unless that field matches, builds the rows, and calls
 * FinishedSubstateTransition to hide the loader and clear the field. Row presses open the zoomed
 * card view or start purchase, sale and elite-conversion requests, whose replies update
 * CardStorage locally, the influence counter and the row counts, usually ending in
 * HandleLoadingStatusChangedEvent. Tutorial flags reroute several of these paths.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Extraordinaries.MessageTypes;
using Messages;
using GarbeRio;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine.Advertisements;

public class Shop : MonoBehaviour
{
	/// <summary>
	/// Sub-screens of the store. changeSubState switches on these, SubState holds the last one set,
	/// and the main menu rows carry them as row data that MainCallback casts back.
	/// </summary>
	public enum SUB_STATE
	{
		MAIN,
		INFLUENCE,
		BOOSTER,
		BOOSTER_OPEN,
		BOOSTER_LIST,
		STARTER_DECKS,
		DECK_VIEW,
		CARD_SHOP,
		HERO_SHOP,
		FACTION_SHOP,
		PLAYSETS,
		VOUCHERS,
		SUBSCRIPTION_SHOP,
		CARD_MARKET,
		EXTRAS,
		MY_COLLECTION}

	;

	/// <summary>
	/// Keys for GetSpriteFor; each value maps to one of the inspector-assigned sprite fields below,
	/// and list rows receive the sprite it returns.
	/// </summary>
	private enum ICON
	{
		INFLUENCE,
		BOOSTER,
		BOOSTER_PRIMAL,
		BOOSTER_DOMINION,
		BOOSTER_NETHER,
		DECKS,
		CARDS,
		EXTRAS,
		DECK_BEARCLAW,
		DECK_DANANN,
		DECK_ZAHIR,
		DECK_VRIL,
		DECK_OSIRIS,
		DECK_DRAGON,
		BEARCLAW,
		DANANN,
		ZAHIR,
		VRIL,
		OSIRIS,
		DRAGON,
		HEROES,
		PLAYSET,
		CARD_MARKET,
		VOUCHER,
		SUBSCRIPTION}

	;
	/// <summary>
	/// Row data unpacked by CardShopMainCallback: the sub-state to open and the faction handed to
	/// it as the changeSubState parameter.
	/// </summary>
	private struct StateAndFaction
	{
		public SUB_STATE state;
		public GameConstants.Faction faction;
	}

	private const float LIST_Y_OFFSET_DECKVIEW = -4.416667f;
	
	public PackedSprite influenceIcon;
	public PackedSprite boosterIcon;
	public PackedSprite boosterIconPrimal;
	public PackedSprite boosterIconDominion;
	public PackedSprite boosterIconNether;
	public PackedSprite decksIcon;
	public PackedSprite decksIconBearclaw;
	public PackedSprite decksIconDanann;
	public PackedSprite decksIconZahir;
	public PackedSprite decksIconVril;	
	public PackedSprite decksIconOsiris;
	public PackedSprite decksIconDragon;
	public PackedSprite cardsIcon;
	public PackedSprite extrasIcon;
	public PackedSprite bearclawIcon;
	public PackedSprite danannIcon;
	public PackedSprite zahirIcon;	
	public PackedSprite vrilIcon;
	public PackedSprite osirisIcon;
	public PackedSprite dragonIcon;	
	public PackedSprite heroesIcon;	
	public PackedSprite playsetIcon;	
	public PackedSprite cardMarketIcon;	
	public PackedSprite voucherIcon;
	public PackedSprite subscriptionIcon;
	public ShopInfluenceCounter influenceCounter;
	
	public ZoomedCardView zoomView;
	public UIButton buyDeckButton;
	
	public GameObject boosterViewGO;
	ShopBoosterView boosterView;
	
	public MonoBehaviour cardCountChangedHandler;
	public ShopVoucherScreen voucherScreen;
	
	UIButton boosterListViewButton;
	[SerializeField]
	GameObject boosterListViewButtonGO;
	
	ShopScrollList shopList;
	Vector3 listOrigPos;
	Vector2 listOrigViewableArea;
	
	/// <summary>
	/// Backing field for the loader property, which fetches the shared LoaderIcon on first use and
	/// again whenever the cached reference compares equal to null, for instance after its object
	/// was destroyed.
	/// </summary>
	LoaderIcon _loader;
	LoaderIcon loader {
		get {
			if (_loader == null)
				_loader = LoaderIcon.Get();
			
			return _loader;
		}
	}
	/// <summary>
	/// Set by the first EnableLoader call; from then on each EnableLoader also calls loader.Start
	/// to restart it.
	/// </summary>
	bool loaderEnabledOnce;
	
	/// <summary>
	/// Cards from the last booster purchase, built as Card copies in DisplayReceivedCards; both the
	/// opened-booster view and the BOOSTER_LIST rows read this list.
	/// </summary>
	List<Card> receivedBoosterCards;
	
	/// <summary>
	/// Card class to price, filled by UpdateCardProducts; ActiveProductPrice looks up the zoomed
	/// card here and falls back to -1 when its class is missing.
	/// </summary>
	public Dictionary<int, int> cardProducts = new Dictionary<int, int>();
	
	/// <summary>
	/// Vendor sell prices by rarity and elite flag, replaced on each MY_COLLECTION reply and read
	/// by the faction list, the sell popup and SellCardFinished.
	/// </summary>
	VendorPrices vendorPrices = new VendorPrices();
	
	/// <summary>
	/// Cached deck products: STARTER_DECKS fetches them only while this list is empty and reuses
	/// the cache afterwards.
	/// </summary>
	List<DeckProduct> deckProducts = new List<DeckProduct>();
	List<PlaysetProduct> playsetProducts;
	
	BoosterProduct activeBoosterProduct;
	DeckProduct activeDeckProduct;
	
	/// <summary>
	/// This and the three instance events start with an empty handler, so they can be raised
	/// without a null check.
	/// </summary>
	public static event Action<SUB_STATE> SubStateChangeEvent = a => {};
	public event Action<bool> BuyButtonStateChangedEvent = a => {};
	public event Action<bool> SellButtonStateChangedEvent = a => {};
	public event Action<bool> ConvertButtonStateChangedEvent = a => {};
	
	/// <summary>
	/// Backing field for CanBuy; its setter also raises BuyButtonStateChangedEvent.
	/// </summary>
	bool canBuy;
	
	/// <summary>
	/// The sub-state whose server reply is awaited. Reply handlers return early unless it matches,
	/// so a reply arriving after Back or after another switch is dropped;
	/// FinishedSubstateTransition, LoaderBackButton and UpdateCardProducts reset it to null.
	/// </summary>
	SUB_STATE? waitingToMoveToState;
	/// <summary>
	/// True between OpenWebStore and the URL reply; CancelledOpeningWebStore clears it so
	/// ReceiveWebStoreURL drops a late URL.
	/// </summary>
	bool waitingForURL;
	
	/// <summary>
	/// Blocks a second influence pack press until HandleLoadingStatusChangedEvent resets it.
	/// </summary>
	bool influenceCallbackActive = false;
	/// <summary>
	/// Faction chosen in PurchasePlayset and read later by PurchasePlaysetConfirmationDelegate, so
	/// the popup callback needs no argument for it.
	/// </summary>
	GameConstants.Faction factionToBuy;
	
	public FontLoader menuSubHeader;
	public FontLoader menuTitleHeader;
	
	public GameObject tutClickDisabler;
	public GameObject tutBgDarkener;
	GameObject tutBirdGO;
	GameObject enemyCardCover;
	GameObject shopBackBtn;
	TutorialBird tutBird;
	bool tutorialCallBackDone;
	InfluenceProduct currentInfProd;
	
	InfluenceProduct[] appleProducts;
	/// <summary>
	/// Influence products from the last server reply; ProductListReceived walks this array, in this
	/// order, when the store inventory arrives.
	/// </summary>
	InfluenceProduct[] googleProducts;
	
	bool tutorialBoosterHack;
	/// <summary>
	/// Last booster product array received, handed back to MoveToBoosterSubstate after a failed
	/// purchase.
	/// </summary>
	BoosterProduct[] previousBoosterProducts;
	
	/// <summary>
	/// Callback run by RepositionWithDelay once its delay has passed.
	/// </summary>
	public delegate void MyCollectionDelayHelper();
	
	public Shop()
	{
	}
	
	/// <summary>
	/// Registers this object as Shop.Instance, caches the booster view and the scene's
	/// ShopScrollList with its starting position, prepares tutorial objects, subscribes to store
	/// events and starts a card download.
	/// </summary>
	void Awake()
	{
		Shop.Instance = this;

		if (boosterViewGO != null)
		{
			boosterView = this.boosterViewGO.transform.GetComponentInChildren<ShopBoosterView>();
		}

		// FindObjectOfType returns the first active ShopScrollList in the scene; when none exists
		// shopList stays null and listOrigPos keeps its default.
		shopList = FindObjectOfType(typeof(ShopScrollList)) as ShopScrollList;
		if (shopList != null)
			listOrigPos = shopList.transform.localPosition;

		// In the shop tutorial the loader offers no cancel button; the loader is then hidden until
		// a sub-state asks for it.
		if (TutorialManager.shopTutorialStarted)
			loader.DisableCancelButton();

		DisableLoader();
		
		if (TutorialManager.shopTutorialStarted)
		{
			// The cover is loaded from Resources and its child named bg is destroyed; Start
			// positions it and the BlinkingText property reads one of its children.
			enemyCardCover = Instantiate(Resources.Load("Tutorial/enemycardcover")) as GameObject;
			Destroy( enemyCardCover.transform.FindChild("bg").gameObject );
		}

		// These store handlers are removed in OnDestroy, and PurchaseEnded in OnDisable.
		GoogleIABManager.queryInventorySucceededEvent += new Action<List<GooglePurchase>, List<GoogleSkuInfo>>(ProductListReceived);
		GoogleIABManager.queryInventoryFailedEvent += new Action<string>(ProductListRequestFailed);

		IABAndroidEventListener.PurchaseEnded += new Action<string>(HandleLoadingStatusChangedEvent);
		
		// Starts a card download with no completion callback; nothing here waits for it.
		CardStorage.Instance.DownloadCardsFromServer(null);
	}

	/// <summary>
	/// Reads the list's viewable area, then picks the first sub-state from the state machine's
	/// current and previous states.
	/// </summary>
	void Start()
	{
		if (shopBackBtn == null)
		{
			shopBackBtn = GameObject.Find("ShopBackButton");
		}
		
		if (shopList != null)
			listOrigViewableArea = shopList.ViewableArea;
		
		// Only the shop screen opens a sub-state; in DeckManagement this component only polls the
		// influence balance once.
		if (StateMachine.currentState == STATES.ShopScreen)
		{
			influenceCounter.StartPolling();
			
			// Coming back from deck management with its buyInfluence flag set opens the influence
			// shop directly.
			if (StateMachine.PreviousState == STATES.DeckManagement &&
			    StateMachine.PreviousStateObject<DeckManagement>().buyInfluence)
			{
				ChangeSubState(SUB_STATE.INFLUENCE);
			}
			else if (TutorialManager.shopTutorialStarted)
			{
				// Keyboard input is turned off and the tutorial bird is loaded; the tutorial
				// branch opens a sub-state here only when its current step is MY_COLLECTION.
				KeyboardInput.allowInput = false;
				
				tutBirdGO = Instantiate(Resources.Load("Tutorial/bird")) as GameObject;
				tutBird = tutBirdGO.GetComponentInChildren<TutorialBird>();
				
				TutorialUIController.Instance.SetTutorialUI();
				
				// Moves the enemy card cover created in Awake to its tutorial position.
				this.enemyCardCover.transform.position = new Vector3(0, -19.6f, -15);
				
				if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION)
				{
					ChangeSubState(SUB_STATE.MAIN);
				}
				
			}
			else
			{
				// Initialize with substate
				ShopScreen stateObject = StateMachine.currentStateObject as ShopScreen;
				// The shop screen state object carries the requested first sub-state; it is reset
				// to MAIN afterwards so the next entry starts from the main menu unless a caller
				// sets it again.
				ChangeSubState(stateObject.InitWithSubstate);
				stateObject.InitWithSubstate = SUB_STATE.MAIN;
			}
		}
		else if (StateMachine.currentState == STATES.DeckManagement)
		{
			this.influenceCounter.PollServerForInfluenceOnce();
		}
	}
	
	void OnDisable()
	{
		IABAndroidEventListener.PurchaseEnded -= HandleLoadingStatusChangedEvent;
	}

	void OnDestroy()
	{
		GoogleIABManager.queryInventorySucceededEvent -= ProductListReceived;
		GoogleIABManager.queryInventoryFailedEvent -= ProductListRequestFailed;
	}
	
	/// <summary>
	/// Set in Awake to the latest woken shop; static helpers such as ChangeSubState dereference it,
	/// so they throw once Release has cleared it.
	/// </summary>
	public static Shop Instance { get; private set; }
	
	/// <summary>
	/// Clears the static reference; ChangeSubState calls after this throw NullReferenceException.
	/// </summary>
	public static void Release()
	{
		Shop.Instance = null;
	}
	
	/// <summary>
	/// Static entry point used by row callbacks and other screens; it forwards to the instance with
	/// a null parameter.
	/// </summary>
	public static void ChangeSubState(SUB_STATE newSubState)
	{
		Shop.Instance.changeSubState(newSubState);
	}

	/// <summary>
	/// Last sub-state assigned by changeSubState, or by MoveToInfluenceSubstate once influence
	/// products arrive; for request-based states it is set before the rows exist.
	/// </summary>
	public SUB_STATE SubState { get; private set; }
	
	void changeSubState(SUB_STATE newSubState)
	{
		changeSubState(newSubState, null);
	}

	/// <summary>
	/// Tutorial booster path: stores the product array for failure recovery, picks a booster
	/// product by the hero of the first saved deck, then asks the server to choose it with
	/// TutorialPurchaseBooster as reply handler.
	/// </summary>
	void TutorialGetBoosterHandler( string error, BoosterProduct[] products )
	{
			List<DeckData> decks = CardStorage.Instance.GetDeckList( );
			List<BoosterProduct> responseProducts = new List<BoosterProduct>(products);
			DeckData deck = null;
			previousBoosterProducts = products;

				// Indexes the first deck directly, so the deck list must hold at least one deck.
				deck = decks[0];

				// The listed hero ids select one of two booster product ids by exact string match,
				// and any other hero leaves no active booster product; Find also gives null when
				// the reply lacks the id.
				switch( deck.heroId )
				{
					case 47:
					case 50:
					case 65:
					case 79:
					case 102:
					case 141:
					case 142:
					case 152:
					case 151:
						activeBoosterProduct = responseProducts.Find(x => x.productID == "10cardboosterdominion");
						break;
					case 2:
					case 13:
					case 62:
					case 92:
					case 101:
						activeBoosterProduct = responseProducts.Find(x => x.productID == "10cardboosterprimal");
						break;
					default:
						activeBoosterProduct = null;
						break;
				}

			MessageCreator._ChooseBooster( TutorialPurchaseBooster );

			EnableLoader( Translations.GetString( FieldTranslations.WaitPurchasingBooster ) );
	}

	/// <summary>
	/// Starts the influence sub-state: with payments allowed it requests influence products and
	/// waits for MoveToInfluenceSubstate, otherwise it opens the web store.
	/// </summary>
	SUB_STATE OpenInfluenceShop(object param)
	{
		if (MainSupport.canMakePayments)
		{
			EnableLoader(Translations.GetString(FieldTranslations.WaitGettingProductInfo));
			loader.EnableCancelButton(LoaderBackButton);
			MessageCreator._GetInfluenceProducts( MoveToInfluenceSubstate );
			
			waitingToMoveToState = SUB_STATE.INFLUENCE;
		}
		else
		{
			OpenWebStore( );
		}
		
		EventReporter.ReportEvent( "SHOP_MOVE_TO_INFLUENCE_SHOP", true, false );
		
		// Returns MAIN, so changeSubState records MAIN; MoveToInfluenceSubstate sets INFLUENCE
		// only when the product reply arrives.
		return SUB_STATE.MAIN;
	}
	
	/// <summary>
	/// Opens the web point store for the current user, then rebuilds the main menu.
	/// </summary>
	void OpenDefaultWebShop(object param)
	{
		string urlParams = string.Empty;
		// Appends each extra web store parameter in order; GetWebStoreParameters returns an empty
		// list, so only the user id is passed.
		foreach (string str in GetWebStoreParameters())
		{
			urlParams+=str;
		}
		MainSupport.OpenURL("https://store.example/SRPoints/buypoints.php?uid="+MainSupport.userId + urlParams);
		MoveToMainSubstate(param);
	}

	/// <summary>
	/// Core switch. It first sets the booster list button and booster view for the target, raises
	/// SubStateChangeEvent, empties the list and disables the voucher screen, then fills the new
	/// sub-state either at once or through a server request. Nothing here cancels an earlier
	/// pending request; waitingToMoveToState is what makes that reply be ignored.
	/// </summary>
	void changeSubState(SUB_STATE newSubState, object param)
	{
		// The booster list button is visible only for BOOSTER_OPEN and BOOSTER_LIST;
		// boosterView.Hide runs in every case, with its last argument false for those two states
		// and true for the rest.
		switch (newSubState)
		{
			case SUB_STATE.BOOSTER_OPEN:
			case SUB_STATE.BOOSTER_LIST:
			{
				boosterListViewButtonGO.SetActive(true);
				boosterView.Hide(true, true, false);
				break;
			}
			default:

				boosterListViewButtonGO.SetActive(false);
				boosterView.Hide(true, true, true);
				break;
		}

		SubStateChangeEvent( newSubState );

		// Clearing first means every case starts from an empty list, including states whose rows
		// only arrive with a later server reply.
		shopList.ClearList();
		voucherScreen.Disable();

		switch (newSubState)
		{
			case SUB_STATE.MAIN:
				menuTitleHeader.SetString(FieldTranslations.CardStore);
				menuSubHeader.SetString(string.Empty);
				MoveToMainSubstate(param);
				break;

			case SUB_STATE.INFLUENCE:
				menuTitleHeader.SetString(FieldTranslations.FigBal);
				menuSubHeader.SetString(string.Empty);
				// OpenInfluenceShop returns the state to record, which is MAIN here.
				newSubState = OpenInfluenceShop(param);
				break;

			case SUB_STATE.BOOSTER:

				// While tutorialBoosterHack is set, no request is sent and the list stays empty
				// for this sub-state.
				if(!tutorialBoosterHack)
				{
					
					menuTitleHeader.SetString(FieldTranslations.BoosterShop);
					menuSubHeader.SetString(string.Empty);
					
					EnableLoader( Translations.GetString( FieldTranslations.WaitGettingProductInfo ) );
					if (!TutorialManager.shopTutorialStarted)
					{
						loader.EnableCancelButton(LoaderBackButton);
					}

					MessageCreator._GetBoosterProducts( MoveToBoosterSubstate );

					waitingToMoveToState = SUB_STATE.BOOSTER;
				}

				break;

			case SUB_STATE.BOOSTER_OPEN:
				
				menuTitleHeader.SetString(FieldTranslations.TitleYourNewCards);
				menuSubHeader.SetString(string.Empty);
				
				boosterView.showBackButton = true;
				break;

			case SUB_STATE.BOOSTER_LIST:
				
				menuTitleHeader.SetString(FieldTranslations.TitleYourNewCards);
				menuSubHeader.SetString(string.Empty);
				MoveToBoosterListViewSubstate( param );
				break;

			case SUB_STATE.STARTER_DECKS:
				menuTitleHeader.SetString(FieldTranslations.DeckShop);
				menuSubHeader.SetString(string.Empty);

				// Set before either branch, so the cached branch passes MoveToDecksSubstate's
				// guard when called directly.
				this.waitingToMoveToState = SUB_STATE.STARTER_DECKS;

				if (this.deckProducts.Count == 0)
				{
					EnableLoader(Translations.GetString(FieldTranslations.WaitGettingCards));
					if (!TutorialManager.shopTutorialStarted)
					{
						loader.EnableCancelButton(LoaderBackButton);
					}
					MessageCreator._GetDeckProducts(MoveToDecksSubstate);
					waitingToMoveToState = SUB_STATE.STARTER_DECKS;
				}
				else
				{
					// With cached products a null list is passed; MoveToDecksSubstate keeps the
					// cache while it is non-empty.
					MoveToDecksSubstate(null, null);
				}

				break;

			case SUB_STATE.DECK_VIEW:
				menuSubHeader.SetString(string.Empty);
				// The param must be the DeckProduct from the pressed row; anything else becomes
				// null and the list stays empty.
				MoveToDeckViewSubstate(param as DeckProduct);
				break;
			
			case SUB_STATE.HERO_SHOP:
				menuTitleHeader.SetString(FieldTranslations.MenuHerosHeader);
				menuSubHeader.SetString(string.Empty);
				
				EnableLoader(Translations.GetString(FieldTranslations.WaitGettingCards));
				loader.EnableCancelButton(LoaderBackButton);
				
				MessageCreator._GetCardProducts(MoveToCardShopHeroesSubstate);
				
				waitingToMoveToState = SUB_STATE.HERO_SHOP;
				break;
				
			case SUB_STATE.FACTION_SHOP:
				menuSubHeader.SetString(string.Empty);
				// The param must be a boxed GameConstants.Faction; MoveToCardShopFactionSubstate
				// casts it directly.
				MoveToCardShopFactionSubstate(param);
				break;
			
			case SUB_STATE.MY_COLLECTION:
				menuSubHeader.SetString(string.Empty);
				EnableLoader(Translations.GetString(FieldTranslations.WaitGettingCards));
				// During the MY_COLLECTION tutorial step the loader gets no cancel button.
				if (TutorialManager.Instance.CurrentTutorial != TutorialManager.TutorialProgress.MY_COLLECTION)
				{
					loader.EnableCancelButton(LoaderBackButton);
				}
				MessageCreator._GetVendorPrices(MoveToCardShopMyCollectionSubstate);
				waitingToMoveToState = SUB_STATE.MY_COLLECTION;
				break;
			
			case SUB_STATE.EXTRAS:
				menuSubHeader.SetString(string.Empty);
				MoveToExtrasSubstate(param);
				
				break;
				
			case SUB_STATE.CARD_MARKET:
				Debug.LogError("Card trading not implemented");
				break;
			
			case SUB_STATE.PLAYSETS:
				menuTitleHeader.SetString(FieldTranslations.PlaysetShop);
				menuSubHeader.SetString(string.Empty);
				EnableLoader(Translations.GetString(FieldTranslations.WaitGettingProductInfo));
				loader.EnableCancelButton(LoaderBackButton);
				MessageCreator._GetPlaysetProducts(MoveToPlaysetsSubstate);
				waitingToMoveToState = SUB_STATE.PLAYSETS;
				break;

			case SUB_STATE.VOUCHERS:
				menuTitleHeader.SetString(FieldTranslations.RedeemCodes);
				menuSubHeader.SetString(string.Empty);
				
				// Set before the synchronous call so MoveToVoucherSubstate's guard passes.
				waitingToMoveToState = SUB_STATE.VOUCHERS;
				MoveToVoucherSubstate(null);
				break;
			
			case SUB_STATE.SUBSCRIPTION_SHOP:
				Debug.LogError("Subscription not implemented");
				break;

			default:
				Debug.LogError("Unknown substate");
				break;
		}
		
		// Recorded after the switch, so for request-based sub-states SubState already names the
		// target while rows are still loading.
		this.SubState = newSubState;
	}

	/// <summary>
	/// Opens shopUrl with the user id appended as a uid query value, then rebuilds the main menu.
	/// </summary>
	void OpenShopUrl(string shopUrl, object param)
	{
		MainSupport.OpenURL(shopUrl + "?uid=" + MainSupport.userId);
		MoveToMainSubstate(param);
	}

	/// <summary>
	/// Builds the main menu: an optional campaign row, then one row per store section, each
	/// pressing through MainCallback with its target SUB_STATE as data.
	/// </summary>
	void MoveToMainSubstate(object param)
	{
		// The campaign row is added outside the shop tutorial while the campaign handler reports
		// it enabled.
		if (!TutorialManager.shopTutorialStarted && KickstarterHandler.CampaignEnabled)
		{
			shopList.AddKickstarterItem();
		}
		
		shopList.AddItem( Translations.GetString( FieldTranslations.FigBal ),
			Translations.GetString( FieldTranslations.ShopMenuFigballText ),
			string.Empty,
			GetSpriteFor( ICON.INFLUENCE ),
			0, 0,
			MainCallback, SUB_STATE.INFLUENCE,
			null, false, 0 );
		
		shopList.AddItem( Translations.GetString( FieldTranslations.BoosterShop ),
			Translations.GetString( FieldTranslations.ShopMenuTextBoosters ),
			string.Empty,
			this.GetSpriteFor( ICON.BOOSTER ),
			0, 0,
			MainCallback, SUB_STATE.BOOSTER,
			null, true, 0 );
		
		shopList.AddItem( Translations.GetString( FieldTranslations.DeckShop ),
			Translations.GetString( FieldTranslations.ShopMenuTextDecks ),
			string.Empty,
			this.GetSpriteFor( ICON.DECKS ),
			0, 0,
			MainCallback, SUB_STATE.STARTER_DECKS,
			null, false, 0 );
		
		shopList.AddItem( Translations.GetString( FieldTranslations.PlaysetShop ),
			Translations.GetString( FieldTranslations.ShopMenuTextPlaysets ),
			string.Empty,
			this.GetSpriteFor( ICON.PLAYSET ),
			0, 0,
			MainCallback, SUB_STATE.PLAYSETS,
			null, true, 0 );
		
		shopList.AddItem( Translations.GetString( FieldTranslations.MenuHerosHeader),
			Translations.GetString( FieldTranslations.ShopMenuTextHeroes),
			string.Empty,
			this.GetSpriteFor( ICON.HEROES ),
			0, 0,
			MainCallback, SUB_STATE.HERO_SHOP,
			null, true, 0 );
		
		shopList.AddItem( Translations.GetString(FieldTranslations.RedeemCodes),
			Translations.GetString(FieldTranslations.RedeemGift),
			string.Empty,
			GetSpriteFor(ICON.VOUCHER),
			0, 0,
			MainCallback, SUB_STATE.VOUCHERS,
			null, false, 0 );
		
		shopList.AddItem( Translations.GetString( FieldTranslations.MenuCardShopHeader),
			Translations.GetString( FieldTranslations.ShopMenuTextCards),
			string.Empty,
			this.GetSpriteFor( ICON.CARD_MARKET ),
			0, 0,
			MainCallback, SUB_STATE.MY_COLLECTION,
			null, false, 0 );

		// In the MY_COLLECTION tutorial step the tutorial UI advances and the back button is
		// hidden.
		if (TutorialManager.shopTutorialStarted &&
		    TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION)
		{
			TutorialUIController.Instance.SetTutorialUI();
			HideBackButton();
		}

		EventReporter.ReportEvent( "SHOP_MOVE_TO_SHOP_MAIN", true, false );
		
		// This also clears waitingToMoveToState, so a reply still pending for a previously
		// requested sub-state is ignored.
		FinishedSubstateTransition();
	}
	
	List<string> GetWebStoreParameters()
	{
		return new List<string>();
	}
	
	/// <summary>
	/// Requests a web store URL from the server; ReceiveWebStoreURL opens it unless the loader's
	/// cancel button was pressed first.
	/// </summary>
	public void OpenWebStore()
	{
		EnableLoader( Translations.GetString( FieldTranslations.WaitOpenWebShop ) );
		loader.EnableCancelButton(CancelledOpeningWebStore);
		MessageCreator._GetWebStoreURL( ReceiveWebStoreURL, GetWebStoreParameters() );
		
		waitingForURL = true;
	}
	
	/// <summary>
	/// Loader cancel handler: drops the pending URL and returns to the main menu.
	/// </summary>
	void CancelledOpeningWebStore()
	{
		waitingForURL = false;
		changeSubState( SUB_STATE.MAIN );
	}
	
	void ReceiveWebStoreURL( string error, string url )
	{
		if( !waitingForURL )
		{
			return;
		}
		
		// A null URL or any error counts as failure and shows a generic failure message through
		// the status handler.
		if( url == null || error != null )
		{
			HandleLoadingStatusChangedEvent( "Failed"  );
			
			return;
		}
			
		Debug.Log( "Received URL: " + url );
		
		HandleLoadingStatusChangedEvent( null );
		
		MainSupport.OpenURL( url );
		
		if( StateMachine.currentState == STATES.ShopScreen )		// no need to move back if the substate was changed already or if we're in the deck/shop view
		{
			changeSubState( SUB_STATE.MAIN );
		}
	}

	/// <summary>
	/// Influence product reply: adds the video reward row, then asks the store for the listed SKUs;
	/// the store's inventory event, handled by ProductListReceived, adds the priced rows and
	/// finishes the transition.
	/// </summary>
	void MoveToInfluenceSubstate(string error, InfluenceProduct[] products)
	{
		Debug.Log("Got influenceproducts from the server");

		if (this.waitingToMoveToState != SUB_STATE.INFLUENCE)
		{
			Debug.Log("waitingToMoveToState != SUB_STATE.INFLUENCE");
			return;
		}
		
		if (error != null)
		{
			Debug.Log("Error = " + error);
			changeSubState(SUB_STATE.MAIN);
			return;
		}

		// Overrides the MAIN recorded by changeSubState now that the influence list is being
		// built.
		this.SubState = SUB_STATE.INFLUENCE;

		// The reward row carries null data; ShowVideoForRewards does not read it.
		shopList.AddItem( Translations.GetString( FieldTranslations.FigRewardSmall ),
			Translations.GetString( FieldTranslations.FigRewardText ),
			string.Empty,
			this.GetSpriteFor( ICON.INFLUENCE ),
			0, 0,
			ShowVideoForRewards, null,
			null, false, 0 );

		// Copies each product id, in server order, into the SKU array for the store query.
		var productCount = products.Length;
		string[] skuList = new string[productCount];
		for(int i = 0; i < productCount; i++)
		{
			skuList[i] = products[i].productID;
		}
		
		// With no server products the store inventory is never queried, so the transition
		// finishes here.
		if (skuList != null && skuList.Length > 0)
			IABAndroid.queryInventory(skuList);
		else
			FinishedSubstateTransition();

		// Stored after the query is started; ProductListReceived reads it when the inventory event
		// arrives.
		this.googleProducts = products;
	}

	/// <summary>
	/// Booster product reply: one row per product, with name, description and icon chosen by the
	/// product's alliance string.
	/// </summary>
	void MoveToBoosterSubstate(string error, BoosterProduct[] products)
	{
		if (waitingToMoveToState != SUB_STATE.BOOSTER)
		{
			return;
		}
		
		if (error != null)
		{
			changeSubState(SUB_STATE.MAIN);
			return;
		}

		this.previousBoosterProducts = products;

		// listItemMode flips after every row, so rows alternate between the two modes starting
		// with false.
		bool listItemMode = false;
		foreach (BoosterProduct product in products)
		{
			var name = product.name;
			var desc = string.Empty;
			
			// These defaults cover an unknown alliance: the primal icon with the server-supplied
			// name and an empty description.
			var icon = ICON.BOOSTER_PRIMAL;
			
			if (product.alliance == "primal")
			{
				icon = ICON.BOOSTER_PRIMAL;
				name = Translations.GetString(FieldTranslations.PrimalBoosters);
				desc = Translations.GetString(FieldTranslations.PrimalDescription1) + " & " + Translations.GetString(FieldTranslations.PrimalDescription2);
			}
			else if (product.alliance == "dominion")
			{
				icon = ICON.BOOSTER_DOMINION;
				name = Translations.GetString(FieldTranslations.DominionBoosters);
				desc = Translations.GetString(FieldTranslations.DominionDescription1) + " & " + Translations.GetString(FieldTranslations.DominionDescription2);
			}
			else if (product.alliance == "nether")
			{
				icon = ICON.BOOSTER_NETHER;
				name = Translations.GetString(FieldTranslations.NetherBoosters);
				desc = Translations.GetString(FieldTranslations.NetherDescription1) + " & " + Translations.GetString(FieldTranslations.NetherDescription2);
			}

			// The card count is the sum of the three rarity counts, so 6 common, 3 uncommon and 1
			// rare give 10; the distribution string gets the three counts separately. Rows carry
			// tag 1 and the product as data for BoosterCallback.
			var countString = Translations.GetString(FieldTranslations.BoosterCardCountNoColors, new object[] { product.common + product.uncommon + product.rare });
			var colorDistr = Translations.GetString(FieldTranslations.BoosterColorDistributionForList, new object[] { product.common, product.uncommon, product.rare });
			shopList.AddItem( name, desc,
				product.price + " ~",
				countString, colorDistr,
				this.GetSpriteFor( icon ),
				0, 0,
				BoosterCallback, product,
				null, listItemMode, 1 );
			listItemMode = !listItemMode;
		}

		EventReporter.ReportEvent( "SHOP_MOVE_TO_BOOSTER_SHOP", true, false );

		FinishedSubstateTransition();
	}

	/// <summary>
	/// Lists the cards from the last booster, one row per card in received order with duplicates
	/// not merged, each showing how many copies are now owned.
	/// </summary>
	void MoveToBoosterListViewSubstate(object param)
	{
		ShowBackButton();
		
		List<Card> cards = receivedBoosterCards;
		bool listItemMode = false;
		foreach (var card in cards)
		{
			int count = 0;
			// A failing pool lookup leaves the owned count at 0 instead of aborting the list.
			try
			{
				count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
			}
			catch
			{
			}
			var miniCardGO = CardToPrefab.GetMiniCardInstanceForMenus(card, false, true);
			shopList.AddItem( Translations.GetString( card.NameKey ), string.Empty,
				string.Empty,
				miniCardGO,
				0, count,
				CardShopViewCardCallback, card,
				card, listItemMode, 0 );
			listItemMode = !listItemMode;
		}
		
		FinishedSubstateTransition();
	}

	/// <summary>
	/// Shows the voucher screen; changeSubState, its one caller, passes a null error.
	/// </summary>
	void MoveToVoucherSubstate(string error)
	{
		if (waitingToMoveToState != SUB_STATE.VOUCHERS)
		{
			return;
		}
		
		if (error != null)
		{
			changeSubState(SUB_STATE.MAIN);
			return;
		}
		
		voucherScreen.Enable();
		EventReporter.ReportEvent( "SHOP_MOVE_TO_GIFT_CODES", true, false );
		
		FinishedSubstateTransition();
	}
	
	/// <summary>
	/// One row for each cabal's playset, which PurchasePlayset buys.
	/// </summary>
	void MoveToPlaysetsSubstate(string error, List<PlaysetProduct> products)
	{
		if (waitingToMoveToState != SUB_STATE.PLAYSETS)
		{
			return;
		}

		if (error != null)
		{
			changeSubState(SUB_STATE.MAIN);
			return;
		}

		this.playsetProducts = products;
		bool listItemMode = false;
		foreach (PlaysetProduct product in products)
		{
			// The playset's cabal number is cast straight to GameConstants.Faction;
			// PurchasePlayset later finds the product again by comparing that faction back as an
			// int.
			GameConstants.Faction faction = (GameConstants.Faction) product.cabal;
			shopList.AddItem( GameConstants.GetNameForFaction(faction, false),
				Translations.GetString( FieldTranslations.ShopMenuTextPlaysets ),
				product.price + " ~",
				this.GetSpriteFor( ICON.PLAYSET ),
				0, 0,
				PurchasePlayset, faction,
				null, listItemMode, 0 );
			listItemMode = !listItemMode;
		}

		FinishedSubstateTransition();
	}

	/// <summary>
	/// Deck product reply or cached call: builds one row per deck, with an icon chosen by exact
	/// product id match and tag 2.
	/// </summary>
	void MoveToDecksSubstate(string error, List<DeckProduct> products)
	{
		if (waitingToMoveToState != SUB_STATE.STARTER_DECKS)
		{
			return;
		}

		if (error != null)
		{
			changeSubState(SUB_STATE.MAIN);
			return;
		}

		// The server list is stored only on first load; once the cache is non-empty the products
		// argument is ignored.
		if (this.deckProducts.Count == 0)
		{
			this.deckProducts = products;
		}

		bool listItemMode = false;
		
		foreach (DeckProduct product in this.deckProducts)
		{
			Debug.Log(product.productID);
			// Product ids that match none of the names below keep the Bearclaw deck icon.
			var icon = ICON.DECK_BEARCLAW;
			if (product.productID == "Servants of the Bear")
			icon = ICON.DECK_BEARCLAW;
				
			else if (product.productID == "Danann Faeriefolk")
			icon = ICON.DECK_DANANN;
				
			else if (product.productID == "Zahir Apprentices")
			icon = ICON.DECK_ZAHIR;
				
			else if (product.productID == "Vril Mob")
			icon = ICON.DECK_VRIL;
				
			else if (product.productID == "Sons of Osiris")
			icon = ICON.DECK_OSIRIS;
				
			else if (product.productID == "Dragon Enclave")
			icon = ICON.DECK_DRAGON;
			
			// Name and description come from the product's translation keys rather than its id.
			var name = Translations.GetString( product.productIDKey );
			var desc = Translations.GetString( product.descriptionKey );

			shopList.AddItem( name, desc,
				product.price + " ~",
				this.GetSpriteFor( icon ),
				0, 0,
				DeckCallback, product,
				null, listItemMode, 2 );
			listItemMode = !listItemMode;
		}

		EventReporter.ReportEvent( "SHOP_MOVE_TO_DECK_SHOP", true, false );

		FinishedSubstateTransition();
	}

	/// <summary>
	/// Deck preview: the hero first, then the deck's cards grouped by class with an xN multiplier,
	/// each row opening a view-only zoom through CardShopViewCardCallback.
	/// </summary>
	void MoveToDeckViewSubstate(DeckProduct deckProduct)
	{
		// A null product, as from a param that is not a DeckProduct, leaves the cleared list empty
		// and the loader state untouched.
		if (deckProduct == null)
		{
			return;
		}
		
		int heroInt = deckProduct.hero;
		
		Card heroCard = CardManager.GetCopyOfCard(heroInt);
		var heroGO = CardToPrefab.GetMiniCardInstanceForMenus(heroCard, false, true);
		int count = 0;
		try
		{
			count = CardStorage.Instance.GetCardCountFromPool(heroCard.CardClass);
		}
		catch
		{
		}
		shopList.AddItem( Translations.GetString( heroCard.NameKey ).ToUpper(),
			string.Empty, string.Empty,
			heroGO,
			0, count,
			CardShopViewCardCallback, heroCard,
			heroCard, false, 0);

		List<Card> cards = new List<Card>();
		foreach (int cardInt in deckProduct.cards)
		{
			Card card = CardManager.GetCopyOfCard(cardInt);
			cards.Add(card);
		}

		// Order: cards of the hero's faction first, then creatures before non-creatures, then by
		// DebugName. With a hero of faction F, an F creature, an F spell and another faction's
		// creature sort in that order.
		Comparison<Card> sorter = delegate(Card first, Card second)
		{
			if (first.Faction == heroCard.Faction && second.Faction != heroCard.Faction)
			{
				return -1;
			}
			else if (first.Faction != heroCard.Faction && second.Faction == heroCard.Faction)
			{
				return 1;
			}
			else if (first is Creature && !(second is Creature))
			{
				return -1;
			}
			else if (second is Creature && !(first is Creature))
			{
				return 1;
			}
			else
			{
				return first.DebugName.CompareTo(second.DebugName);
			}
		};
		cards.Sort(sorter);

		// Copies of one class share faction, type and name, so the sort makes them adjacent;
		// counting runs of equal CardClass turns A, A, A, B into rows A x3 and B x1, and dupCount
		// resets to 1 after each emitted row.
		int dupCount = 1;
		bool listItemMode = false;
		for (int i = 0; i < cards.Count; i++)
		{
			Card card = cards[i];
			Card nextCard = null;
			if (i + 1 < cards.Count)
				nextCard = cards[i + 1];
			// The last card has no next card, so its run is emitted.
			if (nextCard != null && card.CardClass == nextCard.CardClass)
				dupCount++;
			else
			{
				int count1 = 0;
				try
				{
					count1 = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
				}
				catch
				{
				}
				var miniCardGO = CardToPrefab.GetMiniCardInstanceForMenus(card, false, true);
				shopList.AddItem( Translations.GetString( card.NameKey ).ToUpper(),
					string.Empty, "x" + dupCount,
					miniCardGO,
					0, count1,
					CardShopViewCardCallback, card,
					card, listItemMode, 0 );
				listItemMode = !listItemMode;
				dupCount = 1;
			}
		}

		EventReporter.ReportEvent("SHOP_VIEW_DECK", true, false, "Deck Name", deckProduct.productID);

		FinishedSubstateTransition();
	}

	/// <summary>
	/// Fills cardProducts from a card product reply while HERO_SHOP is awaited, then hides the
	/// loader and clears the wait; it adds no rows, and Dictionary.Add throws on a repeated card
	/// class.
	/// </summary>
	public void UpdateCardProducts(string error, CardProduct[] products)
	{
		if (this.waitingToMoveToState != SUB_STATE.HERO_SHOP)
		{
			return;
		}
		
		if (error != null)
		{
			changeSubState(SUB_STATE.MAIN);
			return;
		}

		this.cardProducts.Clear();

		foreach (CardProduct node in products)
		{
			cardProducts.Add(node.cardClass, node.price);
		}
		
		DisableLoader();
		this.waitingToMoveToState = null;
	}

	/// <summary>
	/// Hero shop reply: collects heroes that match a product, caps each owned count at 1, sorts
	/// them, and adds one priced row per hero that presses through CardShopShowCardCallback.
	/// </summary>
	void MoveToCardShopHeroesSubstate(string error, CardProduct[] products)
	{
		if (waitingToMoveToState != SUB_STATE.HERO_SHOP)
		{
			return;
		}

		if (error != null)
		{
			changeSubState(SUB_STATE.MAIN);
			return;
		}

		// Sorts heroes by faction display name, and by DebugName within one faction.
		List<Hero> allHeroes = CardManager.GetAllHeroes();
		allHeroes.Sort(delegate(Hero a, Hero b)
		               {
			               string aFaction = GameConstants.GetNameForFaction(a.Faction, false);
			               string bFaction = GameConstants.GetNameForFaction(b.Faction, false);

			               if (a.Faction == b.Faction)
			               {
				               aFaction = a.DebugName;
				               bFaction = b.DebugName;
			               }

			               return string.Compare(aFaction, bFaction);
		               });

		bool listItemMode = false;

		List<CardCountData> heroPool = new List<CardCountData>();
		
		// For each product, every hero with that card class is added; a product with no matching
		// hero produces no row.
		foreach (CardProduct productObject in products)
		{
				foreach (Hero hero in allHeroes)
				{
					if (hero.CardClass == productObject.cardClass)
					{
						int count;
						try
						{
							count = CardStorage.Instance.GetCardCountFromPool(hero.CardClass);
						}
						catch
						{
							count = 0;
						}
						// Clamped so a hero counts as owned (1) or not (0); for example 3 copies
						// become 1.
						count = Mathf.Clamp(count, 0, 1);
						heroPool.Add(new CardCountData(hero.CardClass, count));
					}
				}
		}

		// Row order follows EditorDeckEdit.CardCountDataSorter over these entries.
		heroPool.Sort(EditorDeckEdit.CardCountDataSorter);

		// For each entry the first product with the same class supplies the price, then the inner
		// loop stops.
		foreach (CardCountData data in heroPool)
		{
			foreach (CardProduct productObject in products)
			{
				if (data.cardClass == productObject.cardClass)
				{
					var additionalText = string.Empty;
					var hero1 = CardManager.GetReferenceCard(data.cardClass) as Hero;
					var heroGO = CardToPrefab.GetMiniCardInstanceForMenus(hero1, false, true);
					shopList.AddItem( Translations.GetString( hero1.NameKey ).ToUpper(),
						additionalText,
						productObject.price + " ~",
						heroGO,
						0, data.count,
						CardShopShowCardCallback, hero1,
						hero1, listItemMode, 0 );
					listItemMode = !listItemMode;
					break;
				}
			}
		}

		EventReporter.ReportEvent( "SHOP_MOVE_TO_HEROES_SHOP", true, false );

		FinishedSubstateTransition();
	}
	
	/// <summary>
	/// Collection reply: stores vendor prices, totals the sell value and copy count of owned
	/// non-hero cards per faction, and adds one row per faction present, in a fixed faction order.
	/// </summary>
	void MoveToCardShopMyCollectionSubstate(string error, VendorPrices prices)
	{
		if (this.waitingToMoveToState != SUB_STATE.MY_COLLECTION)
		{
			return;
		}

		if (error != null)
		{
			changeSubState(SUB_STATE.MAIN);
			return;
		}

		this.vendorPrices = prices;

		Dictionary<GameConstants.Faction, int> priceSums = new Dictionary<GameConstants.Faction, int>();
		Dictionary<GameConstants.Faction, int> cardCounts = new Dictionary<GameConstants.Faction, int>();

		Dictionary<int, int> cardPool = CardStorage.Instance.GetCardPool();
		// Every pool entry counts, including entries whose count is 0, so a faction can appear
		// with a total of 0.
		foreach (KeyValuePair<int, int> pair in cardPool)
		{
			int cardClass = pair.Key;
			int count = pair.Value;
			Card cardRef = CardManager.GetReferenceCard(cardClass);

			if (cardRef is Hero)
				continue;

			// Sell value per copy depends on rarity and elite flag; 3 copies at 5 and 1 copy at 20
			// in one faction give a total of 35 from 4 cards.
			int price = vendorPrices.GetPrice(cardRef.Rarity, cardRef.IsElite);
			GameConstants.Faction faction = cardRef.Faction;
			priceSums.AddOrIncrement(faction, price*count);
			cardCounts.AddOrIncrement(faction, count);
		}

		GameConstants.Faction faction2;
		string nameText = Translations.GetString(FieldTranslations.ShopCardCountLabelWithoutColon);
		string desc = string.Empty;
		// Format for the value column, so a total of 35 shows as +35~.
		string label = "+{0}~";
		string additionalText = string.Empty;

		// Every faction row opens FACTION_SHOP with its faction as parameter.
		ShopClickCallback callback = delegate(object data, int tag)
		{
			changeSubState(SUB_STATE.FACTION_SHOP, data);
		};

		faction2 = GameConstants.Faction.MYSTICS;
		// A faction row appears only when the pool holds a card of that faction, and the last
		// AddItem argument is true only when its count is above 0. The same pattern repeats for
		// each faction below, with listItemMode written out alternately.
		if (priceSums.ContainsKey(faction2) && cardCounts.ContainsKey(faction2))
		{
			additionalText = string.Format(label, priceSums[faction2]);
			desc = string.Format(nameText, cardCounts[faction2]);
			
			shopList.AddItem( Translations.GetString( FieldTranslations.MenuBearClawRoyalSect ), desc,
			                 additionalText,
			                 this.GetSpriteFor( ICON.BEARCLAW ),
			                 0, 0,
			                 callback, faction2,
			                 null, true, 0,
			                 (cardCounts[faction2] > 0) );
		}

		faction2 = GameConstants.Faction.COVENANT;
		if (priceSums.ContainsKey(faction2) && cardCounts.ContainsKey(faction2))
		{
			additionalText = string.Format(label, priceSums[faction2]);
			desc = string.Format(nameText, cardCounts[faction2]);

			shopList.AddItem( Translations.GetString( FieldTranslations.MenuDAnnansBoggarty ), desc,
				additionalText,
				this.GetSpriteFor( ICON.DANANN ),
				0, 0,
				callback, faction2,
				null, false, 0,
				(cardCounts[faction2] > 0) );
		}

		faction2 = GameConstants.Faction.ALCHEMISTS;
		if (priceSums.ContainsKey(faction2) && cardCounts.ContainsKey(faction2))
		{
			additionalText = string.Format(label, priceSums[faction2]);
			desc = string.Format(nameText, cardCounts[faction2]);

			shopList.AddItem( Translations.GetString( FieldTranslations.MenuZahirAlchemists ), desc,
				additionalText,
				this.GetSpriteFor( ICON.ZAHIR ),
				0, 0,
				callback, faction2,
				null, true, 0,
				(cardCounts[faction2] > 0) );
		}
		
		faction2 = GameConstants.Faction.UBERMEN;
		if (priceSums.ContainsKey(faction2) && cardCounts.ContainsKey(faction2))
		{
			additionalText = string.Format(label, priceSums[faction2]);
			desc = string.Format(nameText, cardCounts[faction2]);

			shopList.AddItem( Translations.GetString( FieldTranslations.MenuVrilMegaFauna ), desc,
				additionalText,
				this.GetSpriteFor( ICON.VRIL ),
				0, 0,
				callback, faction2,
				null, false, 0,
				(cardCounts[faction2] > 0) );
		}
		
		faction2 = GameConstants.Faction.OSIRIS;
		if (priceSums.ContainsKey(faction2) && cardCounts.ContainsKey(faction2))
		{
			additionalText = string.Format(label, priceSums[faction2]);
			desc = string.Format(nameText, cardCounts[faction2]);

			shopList.AddItem( Translations.GetString( FieldTranslations.MenuFactionOsiris ), desc,
				additionalText,
				this.GetSpriteFor( ICON.OSIRIS ),
				0, 0,
				callback, faction2,
				null, true, 0,
				(cardCounts[faction2] > 0) );
		}

		faction2 = GameConstants.Faction.DRAGON;
		if (priceSums.ContainsKey(faction2) && cardCounts.ContainsKey(faction2))
		{
			additionalText = string.Format(label, priceSums[faction2]);
			desc = string.Format(nameText, cardCounts[faction2]);

			shopList.AddItem( Translations.GetString( FieldTranslations.MenuDragonEnclave ), desc,
				additionalText,
				this.GetSpriteFor( ICON.DRAGON ),
				0, 0,
				callback, faction2,
				null, false, 0,
				(cardCounts[faction2] > 0) );
		}

		faction2 = GameConstants.Faction.NEUTRAL;
		if (priceSums.ContainsKey(faction2) && cardCounts.ContainsKey(faction2))
		{
			additionalText = string.Format(label, priceSums[faction2]);
			desc = string.Format(nameText, cardCounts[faction2]);

			// The neutral row is given no icon.
			shopList.AddItem( Translations.GetString( FieldTranslations.MenuNeutral ), desc,
				additionalText,
				null,
				0, 0,
				callback, faction2,
				null, true, 0,
				(cardCounts[faction2] > 0) );
		}

		EventReporter.ReportEvent("SHOP_MOVE_TO_MY_COLLECTION", true, false);

		FinishedSubstateTransition();
		
		// In the MY_COLLECTION tutorial step the back button stays hidden, and the tutorial
		// advances at turn part 2.
		if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION)
		{
			HideBackButton();
			if (TutorialUIController.Instance.TurnPart == 2)
			{
				TutorialUIController.Instance.SetTutorialUI();
			}
		}
	}
	
	/// <summary>
	/// Lists the player's owned non-hero cards of one faction with their sell price; the faction
	/// arrives boxed in param.
	/// </summary>
	void MoveToCardShopFactionSubstate(object param)
	{
		GameConstants.Faction faction = (GameConstants.Faction) param;
		
		// List made up of only non-heroes (we don't sell heroes)
		Predicate<Card> filter = delegate(Card card)
		{
			if (card.Faction == faction && !(card is Hero) && CardStorage.Instance.GetCardCountFromPoolNoEx(card.CardClass) > 0)
			{
				return true;
			}
			
			return false;
		};

		List<Card> cards = CardManager.GetCardsMatching(filter);
		// Sort by 1. name, 2. elite/not elite
		Comparison<Card> sorter = delegate (Card first, Card second)
		{
			var retVal = first.DebugName.CompareTo( second.DebugName );
			
			if( retVal == 0 )
			{
				// Equal names sort non-elite first: false minus true is 0 - 1 = -1.
				retVal = Convert.ToInt32( first.IsElite ) - Convert.ToInt32( second.IsElite  );
			}
			
			return retVal;
		};
		cards.Sort(sorter);

		bool listItemMode = false;
		foreach (Card card in cards)
		{
			// This lookup has no try/catch, unlike the other list builders; the filter already
			// required an owned count above 0.
			int count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);

			// The plus sign marks influence gained by selling the card.
			int price = this.vendorPrices.GetPrice(card.Rarity, card.IsElite);
			string priceString = price.ToString();

			var miniCardGO = CardToPrefab.GetMiniCardInstanceForMenus(card, false, true);
			shopList.AddItem( Translations.GetString( card.NameKey ),
				string.Empty,
				"+" + priceString + " ~",
				miniCardGO,
				0, count,
				CardShopShowCardCallback, card,
				card, listItemMode, 0 );
			listItemMode = !listItemMode;
		}
		
		FinishedSubstateTransition();
		
		// In the MY_COLLECTION step, turn part 3 advances the tutorial and any other part shows
		// the back button again.
		if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION)
		{
			if (TutorialUIController.Instance.TurnPart == 3)
			{
				TutorialUIController.Instance.SetTutorialUI();
			}
			else
			{
				ShowBackButton();
			}
		}
	}

	void MoveToExtrasSubstate(object param)
	{
	}

	/// <summary>
	/// Shared end of every sub-state build: hides the loader and its cancel button, clears the
	/// awaited sub-state and refreshes the influence display.
	/// </summary>
	void FinishedSubstateTransition()
	{
		this.DisableLoader();
		loader.DisableCancelButton();
		this.waitingToMoveToState = null;
		
		this.influenceCounter.RefreshInfluence();
	}

	/// <summary>
	/// Main menu row handler; data must be a boxed SUB_STATE, and null data throws.
	/// </summary>
	void MainCallback(object data, int tag)
	{
		Debug.Log("MainCallback");
		
		if (data == null)
			throw new Exception("No transition set");

		ChangeSubState((SUB_STATE) data);
	}

	/// <summary>
	/// Influence pack row handler: refuses with a popup when payments are disabled, and otherwise
	/// starts a store purchase for the product id.
	/// </summary>
	void InfluenceCallback(object data, int tag)
	{
		Debug.Log("InfluenceCallback");
		
		if (data != null && !influenceCallbackActive)
		{
			InfluenceProduct product = data as InfluenceProduct;
			Debug.Log("Purchase request: " + product.productID);
			
			if (!MainSupport.canMakePayments)
			{
				var popup = SimplePopup._PopupSmall();
				popup.Initialize(delegate(bool whatever) {}, string.Empty, Translations.GetString( FieldTranslations.WaitPurchaseDisabled ), true, -45f, false, false, true, true);
				return;
			}

			// A purchase starts only when no older unconsumed store products are counted; the flag
			// below is set in both cases and cleared by HandleLoadingStatusChangedEvent.
			if (IABAndroid.oldUnConsumedProducts == 0)
			{
				EnableLoader(Translations.GetString(FieldTranslations.WaitPurchaseInit));
				IABAndroid.purchaseProduct(product.productID);
				IABAndroid.initialConsumePending = false;
			}
			influenceCallbackActive = true;

			EventReporter.ReportEvent("SHOP_PRESS_INFLUENCE_PACK", true, false, "Influence Pack Type", product.productID);
		}
	}

	/// <summary>
	/// Store inventory event: adds one row per stored server product whose id the store returned,
	/// priced with the store's price string, then finishes the transition.
	/// </summary>
	void ProductListReceived(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Debug.Log("Products received");

		// The store event is global, so it is ignored unless the influence sub-state is awaited.
		if (this.waitingToMoveToState != SUB_STATE.INFLUENCE)
		{
			return;
		}

		bool listItemMode = false;
		foreach (InfluenceProduct product in this.googleProducts)
		{
			GoogleSkuInfo sku = GetGoogleProvidedProduct( product.productID, skus );
			if (sku != null)
			{
				// Amounts up to 9999 print plainly; larger ones group digits with spaces and trim
				// the padding, so 25000 becomes 25 000 and 1500000 becomes 1 500 000.
				var name = product.amount <= 9999 ? product.amount.ToString() : product.amount.ToString("### ### ###").Trim();
				var desc = string.Empty;
				// With a bonus the description splits the amount: amount 1200 with bonus 200 reads
				// 1000 ~, the product color, then + 200 and the bonus text.
				if (product.bonus > 0)
				{
					desc = (product.amount - product.bonus) + " ~"
							+ product.color + " + "
							+ product.bonus + " " + Translations.GetString( FieldTranslations.BonusText );
				}
				
				shopList.AddItem( name + " " + Translations.GetString( FieldTranslations.FigBal ),
					desc,
					sku.price,
					this.GetSpriteFor( ICON.INFLUENCE ),
					0, 0,
					InfluenceCallback, product,
					null, listItemMode, 0  );
				listItemMode = !listItemMode;
			}
		}

		FinishedSubstateTransition();
	}

	/// <summary>
	/// Linear search by product id; it returns null when the store returned no matching SKU, which
	/// makes ProductListReceived skip that product.
	/// </summary>
	GoogleSkuInfo GetGoogleProvidedProduct(string idString, List<GoogleSkuInfo> skus)
	{
		foreach (GoogleSkuInfo sku in skus)
		{
			if (sku.productId == idString)
			{
				return sku;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Store query failure: clears the current influence product and shows the error through the
	/// status handler, which hides the loader after its error delay.
	/// </summary>
	void ProductListRequestFailed(string error)
	{
		this.currentInfProd = null;
		Debug.LogError(error);
		
		Debug.Log("Error receiving list of products");
		HandleLoadingStatusChangedEvent(error);
	}
	
	void TabJoyInfluenceCallback(object data, int tag)
	{
		
	}
	
	/// <summary>
	/// Shows an advertisement with the default placement; the result arrives in
	/// VideoRewardCallback.
	/// </summary>
	void ShowVideoForRewards(object data, int tag)
	{
		ShowOptions options = new ShowOptions ();
		options.resultCallback = VideoRewardCallback;
		Advertisement.Show( null, options );
	}
	
	/// <summary>
	/// Only a finished video asks the server for a reward; skipped and failed results are just
	/// logged.
	/// </summary>
	void VideoRewardCallback( ShowResult result )
	{
		switch ( result )
		{
		case ShowResult.Finished:
			Debug.Log ("Video completed. User will be rewarded after callback");
			// Get Rewards
			MessageCreator._GiveVideoReward( InfluenceRewardedCallback );
			break;
		case ShowResult.Skipped:
			Debug.Log ("Video was skipped.");
			break;
		case ShowResult.Failed:
			Debug.LogWarning ("Video failed to show.");
			break;
		}
	}
	
	/// <summary>
	/// The status handler runs on success and failure, refreshing the balance and showing any
	/// error.
	/// </summary>
	void InfluenceRewardedCallback( string error, int reward ) {
		if( string.IsNullOrEmpty(error) )
		{
			Debug.Log("Rewarded " + reward + " influence.");
		}
		
		HandleLoadingStatusChangedEvent(error);
	}

	/// <summary>
	/// Handles rows whose data is a StateAndFaction; null data is ignored.
	/// </summary>
	void CardShopMainCallback(object data, int tag)
	{
		Debug.Log("CardShopMainCallback");
		
		if (data != null)
		{
			var stateAndFaction = (StateAndFaction) data;
			changeSubState(stateAndFaction.state, stateAndFaction.faction);
		}
	}

	/// <summary>
	/// View-only zoom for deck and booster cards: buying, selling and converting are all switched
	/// off, and buying is switched back on when the zoom closes.
	/// </summary>
	public void CardShopViewCardCallback(object data, int tag)
	{
		Debug.Log("CardShopViewCardCallback");
		
		if (data != null)
		{
			Card card = (Card) data;
			this.CanBuy = false;
			this.SellButtonStateChangedEvent(false);
			this.ConvertButtonStateChangedEvent(false);
			this.zoomView.BringIn(card, false, delegate
			                                   {
				                                   this.ReEnableBuying();
			                                   });
			this.InfluenceCounter.ShowBackground();
			// The buy button inside the zoom view is also deactivated, together with its children.
			this.zoomView.transform.FindChild("BuyCardButton").gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Zoom for rows that can be traded: the hero branch serves the hero shop, and the other
	/// branches serve the owned-card lists.
	/// </summary>
	void CardShopShowCardCallback(object data, int tag)
	{
		Debug.Log("CardShopShowCardCallback");
		
		if (data != null)
		{
			Card card = (Card) data;
			// Setting CanBuy raises the buy event with true; the branches below then set the final
			// button states.
			this.CanBuy = true;
			this.zoomView.BringIn(card, false);
			this.InfluenceCounter.ShowBackground();

			// Heroes can only be bought, so the buy button is on only when no copy is owned.
			if (card is Hero)
			{
				int count;
				
				try
				{
					count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
				}
				catch
				{
					count = 0;
				}

				bool owned = (count > 0);
				this.SellButtonStateChangedEvent(false);
				this.ConvertButtonStateChangedEvent(false);
				this.BuyButtonStateChangedEvent(!owned);

				EventReporter.ReportEvent("SHOP_VIEW_HEROES", true, false,
				                          "Hero Name", CardManager.GetCopyOfCard(card.CardClass).DebugName);
			}
			else if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION)
			{
				// In the tutorial step, turn part 4 advances the tutorial; any other part offers
				// only the convert button.
				if (TutorialUIController.Instance.TurnPart == 4 )
				{
					TutorialUIController.Instance.SetTutorialUI();
				}
				else
				{
					TutorialUIController.Instance.TriggerShowUpgradeHighlight();

					this.ConvertButtonStateChangedEvent(true);
					this.SellButtonStateChangedEvent(false);
					this.BuyButtonStateChangedEvent(false);

				}
			}
			else
			{
				// Owned cards can be sold, and converted unless already elite.
				this.SellButtonStateChangedEvent(true);
				this.ConvertButtonStateChangedEvent(!card.IsElite);
				this.BuyButtonStateChangedEvent(false);
			}
		}
	}

	/// <summary>
	/// Buy button handler for the zoomed card: ignored while the zoom is closing, checks influence
	/// against ActiveProductPrice, and asks for confirmation when the owned count already reaches
	/// the per-deck maximum.
	/// </summary>
	public void CardShopPurchaseCard()
	{
		if (zoomView.IsDismissInProgress())
			return;

		if (!CheckEnoughInfluence(this.ActiveProductPrice))
		{
			return;
		}

		Card card = zoomView.DisplayedCard;

		int count;
		
		try
		{
			count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
		}
		catch
		{
			count = 0;
		}

		// At or above the maximum copies, the purchase needs a yes in the popup, which
		// ConfirmPurchaseCard handles.
		if (count >= GameConstants.MAX_NUMBER_OF_SAME_CARD_IN_DECK)
		{
			SimplePopup popup = SimplePopup._PopupSmall();
			popup.Initialize(this.ConfirmPurchaseCard, string.Empty,
					Translations.GetString( FieldTranslations.MaxCopiesOwned, new object[]{ count } ),
			                 true, -49f, true,
					Translations.GetString( FieldTranslations.YesText ), true,
					Translations.GetString( FieldTranslations.NoText ), true, true );
		}
		else
		{
			ReadyToPurchaseCard(card);
		}
	}
	
	/// <summary>
	/// Re-reads the zoomed card when the popup closes, so it buys whatever card is displayed then.
	/// </summary>
	void ConfirmPurchaseCard(bool confirmed)
	{
		if (confirmed)
		{
			Card card = zoomView.DisplayedCard;
			ReadyToPurchaseCard(card);
		}
	}
	
	/// <summary>
	/// Sends the purchase request and blocks zoom dismissal, so the card stays displayed until
	/// PurchaseCardFinished reads it.
	/// </summary>
	void ReadyToPurchaseCard(Card card)
	{
		Debug.Log("Buy card: " + card.DebugName);
		MessageCreator._PurchaseCard(PurchaseCardFinished, card.CardClass);
		EnableLoader(Translations.GetString(FieldTranslations.WaitPurchaseCard));
		zoomView.SetDismissAllowed(false);
	}
	
	void PurchaseCardFinished(string error, int newInfluence)
	{
		// Dismissal is re-allowed before the error check, so both outcomes unlock the zoom.
		zoomView.SetDismissAllowed(true);
		
		if (error != null)
		{
			HandleLoadingStatusChangedEvent(error);

			Debug.LogError(error);
			return;
		}
		
		// The local pool is updated without a new download.
		CardStorage.Instance.IncrementCountInPoolFor(zoomView.DisplayedCard.CardClass);
		
		HandleLoadingStatusChangedEvent(null);
		
		// Spent influence is the old balance minus the new one, so 500 down to 350 adds 150; it
		// must be read before ReceivedInfluence stores the new balance.
		MainSupport.InfluenceSpent += influenceCounter.GetInfluence() - newInfluence;
		influenceCounter.ReceivedInfluence(null, newInfluence);
		CardCountsChanged(false);
		
		Debug.Log("Card bought");
	}
	
	/// <summary>
	/// Sell button handler: shows a confirmation quoting the vendor price of the zoomed card.
	/// </summary>
	public void CardShopSellCard()
	{
		if (zoomView.IsDismissInProgress())
			return;

		Card card = zoomView.DisplayedCard;

		int count;
		
		try
		{
			count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
		}
		catch
		{
			count = 0;
		}

		var popup = SimplePopup._PopupSmall();
		if (count >= 0)
		{
			string str = Translations.GetString(FieldTranslations.ConfirmSellCard );
			string confirmationStr = string.Format(str, vendorPrices.GetPrice(card.Rarity, card.IsElite));
			popup.Initialize(this.ConfirmSellCard, string.Empty,
				             confirmationStr, true, -49f, true,
					Translations.GetString( FieldTranslations.YesText ), true,
					Translations.GetString( FieldTranslations.NoText ), true, true );
		}
		else
		{
			popup.Initialize(string.Empty, Translations.GetString(FieldTranslations.CantSellCard ), true, -49f);
		}
	}
	
	/// <summary>
	/// Sends the sale for the card displayed when the popup closes, and blocks zoom dismissal until
	/// SellCardFinished.
	/// </summary>
	void ConfirmSellCard(bool confirmed)
	{
		if (confirmed)
		{
			Card card = zoomView.DisplayedCard;
			
			Debug.Log("Sell card: " + card.DebugName);
			

			MessageCreator._SellCardToVendor( SellCardFinished, card.CardClass );
			EnableLoader(Translations.GetString(FieldTranslations.WaitPurchaseInit));
			
			zoomView.SetDismissAllowed(false);
		}
	}
	
	void SellCardFinished(string error)
	{
		zoomView.SetDismissAllowed(true);
		
		if (error != null)
		{
			HandleLoadingStatusChangedEvent(error);

			Debug.LogError(error);
			return;
		}

		// Local bookkeeping after a sale: one copy leaves the pool and the vendor price is added
		// to the shown balance through UpdateInfluenceDontNotify.
		CardStorage.Instance.DecrementCountInPoolFor(zoomView.DisplayedCard.CardClass);

		HandleLoadingStatusChangedEvent(null);
		int sellPrice = vendorPrices.GetPrice(zoomView.DisplayedCard.Rarity, zoomView.DisplayedCard.IsElite);
		influenceCounter.UpdateInfluenceDontNotify(influenceCounter.GetInfluence() + sellPrice);
		// Passing true removes list rows whose count reaches 0.
		CardCountsChanged(true);
		
		// The zoom closes when the last copy is sold, since no copy is left to show.
		if (CardStorage.Instance.GetCardCountFromPoolNoEx(zoomView.DisplayedCard.CardClass) == 0)
		{
			zoomView.Dismiss();
		}

		Debug.Log("Card sold");
	}

	/// <summary>
	/// Convert button handler; it picks one popup: the free tutorial elite, an already-elite
	/// notice, a conversion confirmation when enough copies are owned, or a notice of how many more
	/// copies are needed.
	/// </summary>
	public void CardShopConvertCardToElite()
	{
		if (zoomView.IsDismissInProgress())
			return;
		
		Card card = zoomView.DisplayedCard;
		
		int count;
		
		try
		{
			count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
		}
		catch
		{
			count = 0;
		}
		
		var popup = SimplePopup._PopupSmall();
		
		if( TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION )
		{
			popup.Initialize(this.ConfirmFreeTutorialElite, string.Empty, Translations.GetString(FieldTranslations.FreeTutorialConfirmation ), true, -49f, true, true, true, true);
		}
		else if( card.IsElite )
		{
			popup.Initialize(string.Empty, Translations.GetString(FieldTranslations.AlreadyElite ), true, -49f);
		}
		else if (count >= GameConstants.CARDS_FOR_ELITE)
		{
			string str = Translations.GetString(FieldTranslations.ConfirmEliteConvertion, new object[] { GameConstants.CARDS_FOR_ELITE } );
			popup.Initialize(this.ConfirmConvertCardToElite, Translations.GetString(FieldTranslations.WaitBecomingElite),
				             str, true, -49f, true,
				Translations.GetString(FieldTranslations.YesText ), true,
				Translations.GetString(FieldTranslations.NoText ), true, true);
		}
		else
		{
			// The shortfall is computed from 10, so 7 owned copies show 3 needed.
			int needed = 10 - count;
			popup.Initialize(string.Empty, Translations.GetString(FieldTranslations.NeedMoreCards, new object[]{ needed } ), true, -49f);
		}
	}
	
	/// <summary>
	/// Starts the elite conversion for the card displayed when the popup closes.
	/// </summary>
	void ConfirmConvertCardToElite(bool confirmed)
	{
		if (confirmed)
		{
			Card card = zoomView.DisplayedCard;
			
			EnableLoader(Translations.GetString(FieldTranslations.WaitGettingElite));
			MessageCreator._ConvertToElite( ConvertCardFinished, card.CardClass);
		}
	}
	
	/// <summary>
	/// Tutorial free elite: sends the choice and hands the card to the tutorial controller.
	/// </summary>
	void ConfirmFreeTutorialElite( bool confirmed )
	{
		if (confirmed)
		{
			EnableLoader(Translations.GetString(FieldTranslations.WaitPurchaseInit));
			Card card = zoomView.DisplayedCard;
			MessageCreator._ChooseTutorialElite( FreeTutorialEliteFinished, card.CardClass );
			TutorialUIController.Instance.SetFreeEliteCard( card );
		}
	}
	
	/// <summary>
	/// Applies a conversion locally, then rebuilds the faction list at the same scroll position and
	/// updates the zoom view's buttons.
	/// </summary>
	void ConvertCardFinished(string error)
	{
		zoomView.SetDismissAllowed(true);
		
		if (error != null)
		{
			HandleLoadingStatusChangedEvent(error);

			Debug.LogError(error);
			return;
		}
		
		CardStorage.Instance.ConvertedToElite(zoomView.DisplayedCard.CardClass);
		
		HandleLoadingStatusChangedEvent(null);
		// The rows are not updated here because the list is rebuilt right after.
		CardCountsChanged(false, true);
		
		// Rebuilding clears the list, so the scroll position is saved first and restored after.
		float scrollPos = shopList.ScrollList.ScrollPosition;
		changeSubState(SUB_STATE.FACTION_SHOP, zoomView.DisplayedCard.Faction);
		shopList.ScrollList.ScrollPosition = scrollPos;
		
		// No copies left closes the zoom; fewer than the conversion threshold turns the convert
		// button off.
		int count = CardStorage.Instance.GetCardCountFromPoolNoEx(zoomView.DisplayedCard.CardClass);
		
		if (count == 0)
		{
			zoomView.Dismiss();
		}
		else if (count < GameConstants.CARDS_FOR_ELITE)
		{
			ConvertButtonStateChangedEvent(false);
		}
		
		Debug.Log("Card converted to elite");
	}
	
	/// <summary>
	/// Tutorial free elite reply: adds the elite version of the zoomed card to the pool, rebuilds
	/// the faction list at the same scroll position, closes the zoom and advances the tutorial.
	/// </summary>
	void FreeTutorialEliteFinished( string error )
	{
		if( error != null )
		{
			HandleLoadingStatusChangedEvent( error );

			Debug.LogError(error);
			return;
		}

		HandleLoadingStatusChangedEvent( null );
		CardCountsChanged( false, true );

		CardStorage.Instance.AddCardToPool( CardManager.EliteVersionOf( zoomView.DisplayedCard.CardClass ) );
		float scrollPos = shopList.ScrollList.ScrollPosition;
		changeSubState( SUB_STATE.FACTION_SHOP, zoomView.DisplayedCard.Faction );
		shopList.ScrollList.ScrollPosition = scrollPos;
		
		zoomView.Dismiss();
		TutorialUIController.Instance.SetTutorialUI();
	}

	/// <summary>
	/// Booster row handler: remembers the product, checks influence, and either buys at once in the
	/// tutorial or asks for confirmation.
	/// </summary>
	void BoosterCallback(object data, int tag)
	{
		Debug.Log("BoosterCallback");
		
		if (data != null)
		{
			BoosterProduct product = data as BoosterProduct;
			// Set before the influence check because ActiveProductPrice reads the active booster
			// when no card is zoomed.
			activeBoosterProduct = product;
			
			if (!CheckEnoughInfluence(this.ActiveProductPrice))
			{
				return;
			}
			
			if (TutorialManager.shopTutorialStarted)
			{
				PurchaseBoosterConfirmationDelegate(true);
				return;
			}
			
			SimplePopup popup = SimplePopup._PopupSmall();
			popup.Initialize(this.PurchaseBoosterConfirmationDelegate, string.Empty,
			                 Translations.GetString( FieldTranslations.BuyBoosterConfirmation ),
			                 true, -45f, true, Translations.GetString( FieldTranslations.BoosterBuy ),
								true, Translations.GetString( FieldTranslations.BoosterBack ), false, true);
		}
	}

	void PurchaseBoosterConfirmationDelegate(bool purchase)
	{
		if (purchase)
		{
			PurchaseBooster();
		}
	}
	
	/// <summary>
	/// Influence is checked again because the balance may have changed while the popup was open.
	/// </summary>
	void PurchaseBooster()
	{
		if (!this.CheckEnoughInfluence(this.ActiveProductPrice))
		{
			return;
		}

		string boosterProductID = this.ActiveBoosterProduct.productID;

		MessageCreator._PurchaseBooster( PurchaseBoosterFinished, boosterProductID );
		EnableLoader(Translations.GetString( FieldTranslations.WaitPurchasingBooster ) );
	}

	/// <summary>
	/// Reply to the tutorial booster choice: on success it moves the tutorial bird off screen and
	/// buys the chosen booster.
	/// </summary>
	void TutorialPurchaseBooster(string error)
	{
		if (error != null)
		{
			HandleLoadingStatusChangedEvent(error);

			Debug.LogError(error);
			// On error the cached product array goes back to MoveToBoosterSubstate, whose guard
			// decides whether rows are rebuilt.
			this.MoveToBoosterSubstate(null, this.previousBoosterProducts);
			return;
		}

		tutBird.transform.position = new Vector3( 200, 200, 200 );

		string boosterProductID = this.ActiveBoosterProduct.productID;
		
		MessageCreator._PurchaseBooster( PurchaseBoosterFinished, boosterProductID );
		EnableLoader(Translations.GetString( FieldTranslations.WaitPurchasingBooster ) );
	}

	/// <summary>
	/// Booster purchase reply: adds each received card to the local pool, records spent influence
	/// and shows the cards.
	/// </summary>
	void PurchaseBoosterFinished(string error, CardData[] cards, int newInfluence)
    {
		if (error != null)
		{
			HandleLoadingStatusChangedEvent(error);

			Debug.LogError(error);
			this.MoveToBoosterSubstate(null, this.previousBoosterProducts);
			return;
		}

       foreach (CardData card in cards)
	   {
		   CardStorage.Instance.AddCardToPool(card.cardClass);
	   }

		HandleLoadingStatusChangedEvent(null);
        MainSupport.InfluenceSpent += influenceCounter.GetInfluence() - newInfluence;
		influenceCounter.ReceivedInfluence(null, newInfluence);
		
		// Tutorial purchases grant 1000 XP and move the click blocker off screen.
		if (TutorialManager.shopTutorialStarted)
		{
			XPManager._GainedXP(1000);
			tutClickDisabler.transform.position = new Vector3( 200, 200, 200);
		}

		DisplayReceivedCards(cards);
		
		Debug.Log("Booster bought");
	}

	/// <summary>
	/// Deck row handler: tag 2 buys the deck, and any other tag opens its deck view.
	/// </summary>
	void DeckCallback(object data, int tag)
	{
		if (tag == 2)
		{
			if (data != null)
			{
				DeckProduct product = data as DeckProduct;
				activeDeckProduct = product;
				this.PurchaseDeck();
			}
		}
		else
		{
			Debug.Log("DeckCallback");
			changeSubState(SUB_STATE.DECK_VIEW, data);
		}
	}

	/// <summary>
	/// Outside the tutorial it checks influence and asks for purchase confirmation; in the tutorial
	/// it asks the player to pick this deck, with no influence check at this point.
	/// </summary>
	public void PurchaseDeck()
	{
		SimplePopup popup;
		if( !TutorialManager.shopTutorialStarted )
		{
			if( !CheckEnoughInfluence(activeDeckProduct.price) )
			{
				return;
			}
			
			popup = SimplePopup._PopupSmall();
			popup.Initialize(this.PurchaseDeckConfirmationDelegate, string.Empty,
				             Translations.GetString( FieldTranslations.BuyBoosterConfirmation ),
				             true, -45f,true,
					Translations.GetString( FieldTranslations.BoosterBuy ), true,
					Translations.GetString( FieldTranslations.BoosterBack ), false, true);
		}
		else
		{
			popup = SimplePopup._PopupSmall();
			popup.Initialize(this.PurchaseDeckConfirmationDelegate, string.Empty,
			                 Translations.GetString( FieldTranslations.TutorialDeckChoiceText ),
			                 true, -45f, true,
					Translations.GetString(FieldTranslations.PreBuildSelect).ToUpper(),
			                 true,
					Translations.GetString(FieldTranslations.BoosterBack).ToUpper(), false, true);
		}
	}

	/// <summary>
	/// Confirmed outside the tutorial, it buys the active deck; inside it, after an influence check
	/// on ActiveProductPrice, it chooses the default deck by the product's hero id.
	/// </summary>
	void PurchaseDeckConfirmationDelegate(bool purchase)
	{
		if (purchase)
		{
			if( !TutorialManager.shopTutorialStarted )
			{
				MessageCreator._PurchaseDeck( PurchaseDeckFinished, activeDeckProduct.productID );
				EnableLoader(Translations.GetString( FieldTranslations.WaitPurchaseDeck ) );
			}
			else
			{
				if( !this.CheckEnoughInfluence(this.ActiveProductPrice) )
				{
					return;
				}
				
				int deckID = activeDeckProduct.hero;
				MessageCreator._ChooseDefaultDeck( DefaultDeckDelegate, deckID );
				EnableLoader(Translations.GetString( FieldTranslations.WaitGettingElite ) );
			}
		}
	}

	/// <summary>
	/// Deck purchase reply: records spent influence, downloads cards and leaves the shop screen
	/// through Back.
	/// </summary>
	void PurchaseDeckFinished(string error, int newInfluence)
	{
		if (error != null)
		{
			HandleLoadingStatusChangedEvent(error);

			Debug.LogError(error);
			return;
		}

		HandleLoadingStatusChangedEvent(null);
        MainSupport.InfluenceSpent += influenceCounter.GetInfluence() - newInfluence;
		influenceCounter.ReceivedInfluence(null, newInfluence);

		Debug.Log("Deck bought");
		
		UpdateCardsFromServer();
		
		StateMachine.Trigger(SM_EVENTS.Back);
	}
	
	public void UpdateCardsFromServer()
	{
		CardStorage.Instance.DownloadCardsFromServer(null);

		CardCountsChanged(false);
	}

	/// <summary>
	/// Tutorial default deck reply: saves the deck, resets local storage to the returned pool with
	/// this one deck, then advances the tutorial.
	/// </summary>
	public void DefaultDeckDelegate(string error, DeckData deck, List<CardCountData> cardPool)
	{
		if (error != null)
		{
			HandleLoadingStatusChangedEvent(Translations.GetString(1305));

			Debug.LogError(error);
			return;
		}

		HandleLoadingStatusChangedEvent(null);
		SaveManager.SaveDeck(deck);

		List<DeckData> decks = new List<DeckData>();
		decks.Add(deck);
		CardStorage.Instance.InitializeCards(cardPool, decks);

		TutorialUIController.Instance.SetTutorialUI();
	}

	/// <summary>
	/// Playset row handler: the row data is the faction; its product is found by cabal number and
	/// its price checked before confirmation.
	/// </summary>
	void PurchasePlayset(object data, int tag)
	{
		factionToBuy = (GameConstants.Faction) data;
		
		// List.Find returns null when no product has this cabal.
		PlaysetProduct playsetProduct = playsetProducts.Find(delegate(PlaysetProduct ps) { return ps.cabal == (int)factionToBuy; });
		
		int productPrice = playsetProduct.price;
		
		if (!CheckEnoughInfluence(productPrice))
		{
			return;
		}
		
		Debug.Log("Purchasing playset for faction: " + factionToBuy.ToString());
		
		SimplePopup popup = SimplePopup._PopupSmall();
		popup.Initialize(this.PurchasePlaysetConfirmationDelegate, string.Empty,
		                 Translations.GetString( FieldTranslations.BuyBoosterConfirmation ),
		                 true, -45f, true, Translations.GetString( FieldTranslations.BoosterBuy ),
						true, Translations.GetString( FieldTranslations.BoosterBack ), false, true);
	}

	void PurchasePlaysetConfirmationDelegate(bool purchase)
	{
		if (purchase)
		{
			MessageCreator._PurchasePlayset( PurchasePlaysetFinished, factionToBuy );
			EnableLoader(Translations.GetString( FieldTranslations.WaitPurchasingPlayset ) );
		}
	}

	/// <summary>
	/// Playset reply: updates the balance and downloads cards so the new cards reach local storage.
	/// </summary>
	void PurchasePlaysetFinished(string error, int newInfluence)
	{
		if (error != null)
		{
			HandleLoadingStatusChangedEvent(error);

			Debug.LogError(error);
			return;
		}

		HandleLoadingStatusChangedEvent(null);
		influenceCounter.ReceivedInfluence(null, newInfluence);

		Debug.Log("Playset bought");
		
		this.UpdateCardsFromServer();
	}

	/// <summary>
	/// Turns booster card data into Card copies, disables buying, closes the zoom and switches to
	/// BOOSTER_OPEN; the cards appear after a one-second delay.
	/// </summary>
	void DisplayReceivedCards(CardData[] cards)
	{
		if (cards == null)
		{
			Debug.LogError("Did not receive booster cards.");
			this.HandleLoadingStatusChangedEvent(Translations.GetString(FieldTranslations.BoosterPurchaseFailureText));
			return;
		}
		
		this.receivedBoosterCards = new List<Card>(cards.Length);
		foreach (CardData card in cards)
		{
			this.receivedBoosterCards.Add(CardManager.GetCopyOfCard(card.cardClass));
		}

		CanBuy = false;
		zoomView.Dismiss();

		ChangeSubState(SUB_STATE.BOOSTER_OPEN);
		StartCoroutine(DelayedViewSwap(1f));
	}

	/// <summary>
	/// Blocks input for the delay, then hides the influence counter and fills the booster view,
	/// which calls ReEnableBuying when done. The finally block unlocks input even if filling
	/// throws.
	/// </summary>
	IEnumerator DelayedViewSwap( float delay )
	{
		UIManager.instance.LockInput();
		yield return new WaitForSeconds( delay );
		try
		{
			this.influenceCounter.Hide();
			boosterView.InitializeCards(this.receivedBoosterCards, this.ReEnableBuying);
		}
		finally
		{
			UIManager.instance.UnlockInput( false );
		}
	}

	/// <summary>
	/// Invoke finds the method by its string name, so renaming TutorialBoosterEnd would leave this
	/// call with nothing to run.
	/// </summary>
	void TutorialBoosterCallback()
	{
		Invoke("TutorialBoosterEnd", 0.5f);
	}

	/// <summary>
	/// Advances the tutorial; the first time it runs outside the booster views, it also unlocks
	/// blocked input.
	/// </summary>
	void TutorialBoosterEnd()
	{
		TutorialUIController.Instance.SetTutorialUI();
		if(SubState != SUB_STATE.BOOSTER_LIST
		   && SubState != SUB_STATE.BOOSTER_OPEN
		   && !tutorialCallBackDone)
		{
			tutorialCallBackDone = true;
			
			if(UIManager.instance.blockInput)
				UIManager.instance.UnlockInput( false );
		}
	}
	
	/// <summary>
	/// Undoes the booster view lock: unlocks input if blocked, shows the counter and re-enables
	/// buying.
	/// </summary>
	void ReEnableBuying()
	{
		if(UIManager.instance.blockInput)
		   UIManager.instance.UnlockInput( false );
		
		influenceCounter.Show();
		CanBuy = true;
	}
	
	void MunerisLoadingStatusChanged(string error)
	{
	}

	/// <summary>
	/// Shared ending for server requests: clears the influence pack flag, polls the balance once,
	/// shows the status (the updating text on success, the error otherwise) except on web, and
	/// hides the loader after 1 second on success or 3 on error.
	/// </summary>
	void HandleLoadingStatusChangedEvent(string error)
	{
		influenceCallbackActive = false;

		influenceCounter.PollServerForInfluenceOnce();
		if (string.IsNullOrEmpty(error))
		{
			if (MessageCreator.GetPlatform() != GarbeRio.Extraordinaries.Server.PLATFORM.WEB)
			{
				EnableLoader(Translations.GetString(FieldTranslations.WaitUpdating));
			}
			// Invoke uses the string name of DisableLoader, so that method must keep its name.
			Invoke("DisableLoader", 1f);
			Debug.Log("Invoked disable loader");
		}
		else
		{
			if (MessageCreator.GetPlatform() != GarbeRio.Extraordinaries.Server.PLATFORM.WEB)
			{
				EnableLoader(error);
			}
			Invoke("DisableLoader", 3f);
		}
	}

	/// <summary>
	/// Tells the zoom view and the optional handler object to refresh counts through
	/// CardCountChangedHandler messages, then updates owned counts on every list row with a card,
	/// removing rows at 0 when destroyIfZero is set.
	/// </summary>
	void CardCountsChanged(bool destroyIfZero, bool dontUpdateList = false)
	{
		zoomView.BroadcastMessage("CardCountChangedHandler", SendMessageOptions.DontRequireReceiver);
		if (cardCountChangedHandler != null)
			cardCountChangedHandler.BroadcastMessage("CardCountChangedHandler", SendMessageOptions.DontRequireReceiver);
		
		// No need to do anything here if this is null - happens when shop list is not visible
		// (when user is viewing the card in example).
		if (shopList == null || dontUpdateList)
			return;
		// The rows are the children of the list's first child transform.
		foreach (Transform child in shopList.transform.GetChild(0).transform)
		{
			var entry = child.GetComponent<ShopListItem>();

			if (entry != null && CardStorage.Instance != null && entry.Card != null)
			{
				int count = CardStorage.Instance.GetCardCountFromPoolNoEx(entry.Card.CardClass);

				if (count == 0)
				{
					if (destroyIfZero)
					{
						shopList.RemoveItem(entry, true);
					}
				}

				entry.UpdateCounts(0, count);
			}
		}
	}

	void AddCardToList()
	{
		if (shopList == null)
			return;
	}
	
	/// <summary>
	/// Places the loader 10 units in front of the main camera, shifted vertically by the camera's
	/// iPadCameraAdjust offset, and sets its message.
	/// </summary>
	public void EnableLoader( string message )
	{
		double positionAdjustment = Camera.main.GetComponent<iPadCameraAdjust>().PositionAdjustment();
		loader.SetFeedbackText(message, false);
		loader.transform.position = Camera.main.transform.position + new Vector3(0, (float)positionAdjustment, 10);
		loader.Enable();
		if (loaderEnabledOnce)
			loader.Start();
		loaderEnabledOnce = true;
	}
	
	/// <summary>
	/// Compares the shown balance with required; when short, it shows a popup offering to buy
	/// influence and returns false. A required value of -1 passes for any non-negative balance.
	/// </summary>
	private bool CheckEnoughInfluence(int required)
	{
		if (influenceCounter.GetInfluence() < required)
		{
			SimplePopup popup = SimplePopup._PopupSmall();
			popup.Initialize(this.CheckEnoughInfluenceCallback, 
				string.Empty, Translations.GetString(FieldTranslations.InsufficientInfluence), true, 
			                 -49f, true, Translations.GetString(FieldTranslations.BuyInfluence), 
				true, Translations.GetString(FieldTranslations.BuyCancel), true, true);
			return false;
		}
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// Routes to the influence shop from the shop screen (close the zoom, go Back, open INFLUENCE)
	/// or from deck management through its ShopScreenInfluence event.
	/// </summary>
	void CheckEnoughInfluenceCallback(bool buyInfluence)
	{
		if (buyInfluence)
		{
			if (StateMachine.currentState == STATES.ShopScreen)
			{
				zoomView.Dismiss();
				StateMachine.Trigger(SM_EVENTS.Back);
				ChangeSubState(SUB_STATE.INFLUENCE);
			}
			else if (StateMachine.currentState == STATES.DeckManagement)
			{
				StateMachine.Trigger(SM_EVENTS.ShopScreenInfluence);
			}
		}
	}

	public void DisableLoader()
	{
		Debug.Log("Disabling loader");
		loader.Disable();
		Debug.Log("loader disabled");
	}
	
	/// <summary>
	/// Loader cancel: goes Back and clears the awaited sub-state so the late reply is ignored.
	/// </summary>
	void LoaderBackButton()
	{
		StateMachine.Trigger(SM_EVENTS.Back);
		this.waitingToMoveToState = null;
	}
	
	/// <summary>
	/// Returns the sprite field for an icon; unmapped values log an error and give null.
	/// </summary>
	private PackedSprite GetSpriteFor(ICON icon)
	{
		switch (icon)
		{
			case ICON.INFLUENCE:
				return this.influenceIcon;

			case ICON.BOOSTER:
				return this.boosterIcon;
			
			case ICON.BOOSTER_PRIMAL:
				return this.boosterIconPrimal;
			
			case ICON.BOOSTER_DOMINION:
				return this.boosterIconDominion;
				
			case ICON.BOOSTER_NETHER:
				return this.boosterIconNether;
				
			case ICON.DECKS:
				return this.decksIcon;		
				
			case ICON.DECK_BEARCLAW:
				return this.decksIconBearclaw;
				
			case ICON.DECK_DANANN:
				return this.decksIconDanann;	
				
			case ICON.DECK_ZAHIR:
				return this.decksIconZahir;	
				
			case ICON.DECK_VRIL:
				return this.decksIconVril;
				
			case ICON.DECK_OSIRIS:
				return this.decksIconOsiris;		
				
			case ICON.DECK_DRAGON:
				return this.decksIconDragon;
				
			case ICON.CARDS:
				return this.cardsIcon;

			case ICON.EXTRAS:
				return this.extrasIcon;

			case ICON.BEARCLAW:
				return this.bearclawIcon;
	
			case ICON.DANANN:
				return this.danannIcon;

			case ICON.ZAHIR:
				return this.zahirIcon;

			case ICON.VRIL:
				return this.vrilIcon;
			
			case ICON.OSIRIS:
				return this.osirisIcon;

			case ICON.DRAGON:
				return this.dragonIcon;
				
			case ICON.HEROES:
				return this.heroesIcon;		
				
			case ICON.PLAYSET:
				return this.playsetIcon;		
				
			case ICON.CARD_MARKET:
				return this.cardMarketIcon;		
				
			case ICON.VOUCHER:
				return this.voucherIcon;
				
			case ICON.SUBSCRIPTION:
				return this.subscriptionIcon;
		}
		
		Debug.LogError("No icon for " + icon);
		
		return null;
	}

	public BoosterProduct ActiveBoosterProduct
	{
		get { return this.activeBoosterProduct; }
	}
	
	/// <summary>
	/// True only when the zoomed card is a hero with at least one copy owned; a failing lookup
	/// counts as not owned.
	/// </summary>
	public bool IsActiveProductPurchasedHero()
	{
		if (this.zoomView.DisplayedCard != null)
		{
			if (this.zoomView.DisplayedCard is Hero)
			{
				int count;
				try
				{
					count = CardStorage.Instance.GetCardCountFromPool(this.zoomView.DisplayedCard.CardClass);
				}
				catch
				{
					count = 0;
				}
				return count > 0;
			}
		}

		return false;
	}

	/// <summary>
	/// Price of what the player is about to buy: the zoomed card's price from cardProducts, else
	/// the active booster's price, else -1; a zoomed card missing from cardProducts also gives -1.
	/// </summary>
	public int ActiveProductPrice
	{
		get
		{
			int price;
			if (this.zoomView.DisplayedCard != null)
			{
				try
				{
					price = this.cardProducts[this.zoomView.DisplayedCard.CardClass];
				}
				catch
				{
					price = -1;
				}
			}
			else if (this.activeBoosterProduct != null)
			{
				return this.activeBoosterProduct.price;
			}
			else
			{
				return -1;
			}

			return price;
		}
	}

	/// <summary>
	/// Owned copies of the zoomed card; -1 with no zoomed card or when the lookup throws.
	/// </summary>
	public int ActiveProductCount
	{
		get
		{
			int count;
			if (this.zoomView.DisplayedCard != null)
			{
				try
				{
					count = CardStorage.Instance.GetCardCountFromPool(this.zoomView.DisplayedCard.CardClass);
				}
				catch
				{
					count = -1;
				}
			}
			else
			{
				return -1;
			}

			return count;
		}
	}

	/// <summary>
	/// Every assignment raises BuyButtonStateChangedEvent with the new value, even when it is
	/// unchanged.
	/// </summary>
	public bool CanBuy
	{
		get { return this.canBuy; }
		private set
		{
			Debug.Log("CanBuy = " + value);
			this.canBuy = value;
			this.BuyButtonStateChangedEvent(value);
		}
	}
	
	public ShopInfluenceCounter InfluenceCounter
	{
		get { return this.influenceCounter; }
	}
	
	/// <summary>
	/// Toggles between the booster card grid and the booster row list; returning to the grid
	/// refills the booster view with no delay.
	/// </summary>
	public void ShowBoosterListView()
	{
		if (SubState != SUB_STATE.BOOSTER_LIST)
		{
			this.changeSubState(SUB_STATE.BOOSTER_LIST, this.receivedBoosterCards);
		}
		else
		{
			changeSubState(SUB_STATE.BOOSTER_OPEN, receivedBoosterCards);
			StartCoroutine(DelayedViewSwap(0f));
			boosterView.showBackButton = true;
		}
	}
	
	public GameObject TutorialClickDisabler
	{
		get { return tutClickDisabler; }
	}
	
	public GameObject TutorialBGDarkener
	{
		get { return tutBgDarkener; }
	}
	
	/// <summary>
	/// Searches the bird's children again on each read; tutBird is set only in the shop tutorial
	/// branch of Start.
	/// </summary>
	public TutorialBird TutorialBird
	{
		get { return this.tutBird.GetComponentInChildren<TutorialBird>(); }
	}
	
	/// <summary>
	/// Advances the tutorial only while the controller waits for user input.
	/// </summary>
	public void NextTutorialTurnPart()
	{
			if (TutorialUIController.WaitForUserInput)
			{
				TutorialUIController.Instance.SetTutorialUI();
			}
	}
	
	/// <summary>
	/// Acts on the row the tutorial chose: a SUB_STATE opens that sub-state, and a BoosterProduct
	/// row is pressed as if tapped.
	/// </summary>
	public void ClickSomewhereToDoSomething()
	{
		var item = TutorialUIController.Instance.GetSomethingToDo();
		if (item.Data is SUB_STATE)
		{
			ChangeSubState((SUB_STATE) item.Data );
		}
		else if (item.Data is BoosterProduct)
		{
			item.Pressed();
		}
	}
	
	public void DelayedAllowInput(float delay)
	{
		StartCoroutine(DelayAllowInput(delay));
	}
	
	IEnumerator DelayAllowInput(float delay)
	{
		yield return new WaitForSeconds(delay);
		TutorialUIController.Instance.DelayedAllowInput();
	}
	
	/// <summary>
	/// Meant for the main menu rows: unboxing item.Data as SUB_STATE throws for rows holding other
	/// data or null.
	/// </summary>
	public ShopListItem GetShopListItem(SUB_STATE state)
	{
		foreach (var item in this.shopList.ItemsInUse)
		{
			if ((SUB_STATE)item.Data == state)
			{
				return item;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns the first row with GoldCount above 0, or null.
	/// </summary>
	public ShopListItem GetFirstShopListItemOwnedByUser()
	{
		foreach (var item in this.shopList.ItemsInUse)
		{
			if (item.GoldCount > 0)
			{
				return item;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Matches by deck product id, booster product id or faction enum name; rows with other data
	/// are skipped.
	/// </summary>
	public ShopListItem GetShopListItem(string productID)
	{
		foreach (var item in this.shopList.ItemsInUse)
		{
			if (item.Data is DeckProduct)
			{
				var deckProduct = (DeckProduct) item.Data;
				if (deckProduct.productID == productID)
				{
					return item;
				}
			}
			else if (item.Data is BoosterProduct)
			{
				var product = (BoosterProduct) item.Data;
				if (product.productID == productID)
				{
					return item;
				}
			}
			else if (item.Data is GameConstants.Faction)
			{
				var faction = (GameConstants.Faction) item.Data;
				if (faction.ToString() == productID)
				{
					return item;
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Tutorial deck list: hides the price tags of four named decks, which must all be present
	/// because the results are used without null checks.
	/// </summary>
	void SetTutorialPrices( Shop.SUB_STATE _subState )
	{
		switch( _subState )
		{
			case Shop.SUB_STATE.STARTER_DECKS:
				ShopListItem bearClawDeck = this.GetShopListItem("Servants of the Bear");
				bearClawDeck.ShowPriceTag(false);
				ShopListItem danannDeck = this.GetShopListItem("Danann Faeriefolk");
				danannDeck.ShowPriceTag(false);
				ShopListItem vrilDeck = this.GetShopListItem("Vril Mob");
				vrilDeck.ShowPriceTag(false);
				ShopListItem zahirDeck = this.GetShopListItem("Zahir Apprentices");
				zahirDeck.ShowPriceTag(false);
				menuSubHeader.SetString( Translations.GetString(FieldTranslations.ShopTutFaction).ToUpper() );
				break;
			case Shop.SUB_STATE.DECK_VIEW:
				menuSubHeader.SetString( Translations.GetString(FieldTranslations.ShopTutFaction).ToUpper() );
				break;
			default:
				break;
			}
	}
	
	/// <summary>
	/// Greys out and removes the rows for one booster and two decks when present, detaching their
	/// button handlers before removal.
	/// </summary>
	public void DisableNetherItems()
	{
		ShopListItem netherBooster = GetShopListItem( "10cardboosternether" );
		ShopListItem osirisDeck = GetShopListItem( "Sons of Osiris" );
		ShopListItem dragonDeck = GetShopListItem( "Dragon Enclave" );
		
		if( netherBooster != null )
		{
			netherBooster.gameObject.BroadcastMessage( "SetColor", Color.gray, SendMessageOptions.DontRequireReceiver );
			netherBooster.transform.FindChild("Button").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressed);
			netherBooster.transform.FindChild("ButtonBuyBooster").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressed);
			shopList.RemoveItem( netherBooster, true );
		}

		if( osirisDeck != null )
		{
			osirisDeck.transform.BroadcastMessage( "SetColor", Color.gray, SendMessageOptions.DontRequireReceiver );
			osirisDeck.transform.FindChild("Button").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressedSecondary);
			osirisDeck.transform.FindChild("ButtonShowDeck").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressed);
			osirisDeck.transform.FindChild("ButtonBuyDeck").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressedSecondary);
			shopList.RemoveItem( osirisDeck, true );
		}

		if( dragonDeck != null )
		{
			dragonDeck.transform.BroadcastMessage( "SetColor", Color.gray, SendMessageOptions.DontRequireReceiver );
			dragonDeck.transform.FindChild("Button").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressedSecondary);
			dragonDeck.transform.FindChild("ButtonShowDeck").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressed);
			dragonDeck.transform.FindChild("ButtonBuyDeck").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressedSecondary);
			shopList.RemoveItem( dragonDeck, true );
		}
	}

	public ShopScrollList GetScrollList()
	{
		return shopList;
	}

	/// <summary>
	/// Runs del after delay seconds in a coroutine on this object.
	/// </summary>
	public void RepositionWithDelay(MyCollectionDelayHelper del, float delay)
	{
		StartCoroutine(StartRepositionWithDelay(del, delay));
	}

	IEnumerator StartRepositionWithDelay(MyCollectionDelayHelper del, float delay)
	{
		yield return new WaitForSeconds(delay);
		del();
	}

	public void DarkenZoomViewCard(bool val)
	{
		StartCoroutine(DarkZoomView(val, 0.3f));
	}
	
	/// <summary>
	/// Darkens or restores the zoomed card after delay; when dismissZoomView is set, the zoom
	/// closes 0.5 seconds later.
	/// </summary>
	IEnumerator DarkZoomView(bool val, float delay, bool dismissZoomView = false)
	{
		yield return new WaitForSeconds(delay);
		zoomView.DarkenShownCard(val);
		if (dismissZoomView)
		{
			yield return new WaitForSeconds(0.5f);
			zoomView.Dismiss();
		}
	}

	public void DismissZoomView()
	{
		StartCoroutine(DarkZoomView(false, 0.3f, true));
	}

	/// <summary>
	/// Closes the zoom and opens MY_COLLECTION once the close has finished.
	/// </summary>
	public void ChangeSubStateToMyCollection()
	{
		DismissZoomView();
		StartCoroutine( StartChangeSubStateToMyCollection() );
	}
	
	/// <summary>
	/// Waits 1.5 seconds, then polls every 0.1 seconds until the zoom has finished dismissing,
	/// before switching and advancing the tutorial.
	/// </summary>
	IEnumerator StartChangeSubStateToMyCollection()
	{
		yield return new WaitForSeconds( 1.5f );
		while ( zoomView.IsDismissInProgress() )
		{
			yield return new WaitForSeconds( 0.1f );
		}
		changeSubState(SUB_STATE.MY_COLLECTION);
		TutorialUIController.Instance.SetTutorialUI();
	}

	/// <summary>
	/// Sets both the recursive activation and the active flag on the back button found in Start.
	/// </summary>
	public void ShowBackButton()
	{
		shopBackBtn.SetActiveRecursively( true );
		shopBackBtn.active = true;
	}

	public void HideBackButton()
	{
		shopBackBtn.SetActiveRecursively( false );
		shopBackBtn.active = false;
	}

	/// <summary>
	/// Reads from the enemy card cover, which exists only when Awake ran during the shop tutorial.
	/// </summary>
	public BlinkingText BlinkingText
	{
		get { return enemyCardCover.transform.FindChild("blinkingtext").GetComponentInChildren<BlinkingText>(); }
	}
}
