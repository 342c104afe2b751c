/*
 * Connects the card game's logic model to the Unity scene for one match. Awake subscribes to
 * static game events and either builds a local AI game or picks up the existing Game.Instance.
 * Start then schedules a local or tutorial setup, while remote games are set up in the server's
 * InitPlayer reply (InitRemoteGame). Every setup path runs game.InitGrid, createGameObjects,
 * SetupNodeGOs and game.InitGame in that order. Logic events then create, move and destroy mini
 * card GameObjects on the node GameObjects; during an ongoing fight these changes are queued in
 * toBeDestroyed, delayedMoves and delayedDeploys until ExecuteDelayed plays them. Static
 * StartOfflineGame and StartTutorialGame build the Game and its players, then switch the state
 * machine to MainGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GarbeRio.GameEngine;
using GarbeRio.Extraordinaries.Server;

public class GridTest : MonoBehaviour
{
	/// <summary>
	/// Added to the button size, so neighbouring nodes overlap slightly. For a button 2 units wide,
	/// each column steps 2 + (-0.35) = 1.65 units.
	/// </summary>
	private const float NODE_GAP = -0.35f;
	
    // Reference to main game UI controller
    public MainGameUIController uiController;

	// Position of the mini card when in play on a node
	public Vector3 miniCardLocalPosition;
    
    public MatchIntroView matchIntroView;
    public IfGameOverScreen gameOverScreen;
    /// <summary>
    /// Exposes the live list. It holds only nodes that are in the game, because out-of-game cells
    /// are removed from it in createGameObjects.
    /// </summary>
    public List<IfNode> IfNodes { get { return ifNodes; } }
    
    /// <summary>
    /// In a local game this is created in Awake; otherwise it is taken from
    /// PlayController.Instance.
    /// </summary>
    private PlayController playController;
    /// <summary>
    /// Only assigned in the local branch of Awake; InitRemoteGame and the static setups use locals
    /// with the same names.
    /// </summary>
    private Player p1, p2;
    public Game game;
	public GameObject nodePrefab;
	public GameObject nodeParent;
    public HandTouchManager hand;
    
	/// <summary>
	/// Set by createGameObjects from the node button and read by SetupNodeGOs, so it is valid only
	/// after the grid objects exist.
	/// </summary>
	private float buttonWidth;
    
    /// <summary>
    /// Seconds. Used both as the fade duration and as the Destroy delay, so an object is removed
    /// exactly when its fade ends.
    /// </summary>
    public float destroyedUnitFadeOutTime = 0.5f;
    
    // Mini cards that should be destroyed later
    private List<GameObject> toBeDestroyed = new List<GameObject>();
    
    /// <summary>
    /// Each entry pairs a logic Node with its GameObject. Handlers search it by reference to find
    /// where a card should go.
    /// </summary>
    private List<IfNode> ifNodes = new List<IfNode>();
    /// <summary>
    /// Mini cards currently tracked on the board. Entries leave it when a card is destroyed or
    /// removed, so later events for that card no longer reach the object.
    /// </summary>
    private List<GameObject> ifMiniCards = new List<GameObject>();
    
    // Mini cards and nodes that should be moved later
    private List<DelayedMove> delayedMoves = new List<DelayedMove>();

    // Mini cards that should be deployed later
	private List<DelayedDeploy> delayedDeploys = new List<DelayedDeploy>();
    
    /// <summary>
    /// Each static subscription made here is removed in OnDisable; otherwise the static events
    /// would keep calling into a disabled component.
    /// </summary>
    private void Awake()
    {
        Node.CardPlayedOnNodeEvent += CardPlayedOnNodeHandler;
        Card.CardDestroyedEvent += CardDestroyedHandler;
        Creature.CreatureChangedClass += CardChangedClassHandler;
        Creature.CreatureWasRemovedFromBoard += HandleCreatureWasRemovedFromBoard;
        Creature.CreatureWasHealed += CreatureWasHealedHandler;
        Creature.CreatureGotStrength += CreatureGotStrengthHandler;
        
        if (Game.Instance == null)
        {
            // The players are not created yet at this point. They are registered afterwards
            // through SetPlayerForID, which is what the game uses from then on.
            game = new Game(p1, p2, Game.GameType.LOCAL_AI);
			playController = new PlayController(game);

            // Initialize players
            p2 = new AIOpponent(Player.PLAYER_ID.P2, game, playController);
            // Assigned before P1 is built, because both player constructors receive the same
            // controller.
            game.PlayController = playController;
            p1 = new Player(Player.PLAYER_ID.P1, game, playController);
            game.SetPlayerForID(p1, Player.PLAYER_ID.P1);
            game.SetPlayerForID(p2, Player.PLAYER_ID.P2);
            game.LocalPlayerID = Player.PLAYER_ID.P1;
        }
        else
        {
            // Reuses the game and controller that were prepared before the scene loaded, and only
            // links the controller to the game.
            playController = PlayController.Instance;
            game = Game.Instance;
            game.PlayController = playController;

            // Init remote game
            if (Game.Instance.Type == Game.GameType.REMOTE || Game.Instance.Type == Game.GameType.FRIEND_MATCH)
            {
                // No longer send "JoinPlayer" -- You are automatically joined into the game from initPlayer. Just sent the InitPlayer message.
                MessageCreator._InitPlayer(InitRemoteGame);
                // With no opponent in time, a quick challenge is played against the AI.
                if (GameConstants.USE_AI_IN_MULTIPLAYER && SaveManager.UseOnlineAI && Game.Instance.Type == Game.GameType.REMOTE)
                    Invoke("StartAIMatch", GameConstants.AI_MATCH_WAIT_TIME);
            }
        }
    }

	/// <summary>
	/// The game over screen is found by object name, so a GameObject called GameOverScreen must
	/// exist in the scene.
	/// </summary>
	private void Start()
	{
        gameOverScreen = GameObject.Find("GameOverScreen").GetComponentInChildren<IfGameOverScreen>();

        // Subscribed here rather than in Awake, after Awake has made sure Game.Instance exists. It
        // is removed in OnDisable.
        Game.Instance.TurnChangedEvent += HandleTurnChangedEvent;

        // Setup runs only when the controller is exactly PlayController, not a subclass. The
        // tutorial check comes first because tutorials also use a plain PlayController. The 1
        // second delay postpones the grid building and the intro.
        if (TutorialManager.GameStarted && playController.GetType() == typeof(PlayController)) {
            TutorialUIController.ShowResourcesEvent += ShowResources;
            Invoke("InitTutorialGame", 1.0f);
        } else if (playController.GetType() == typeof(PlayController)) {
            Invoke("InitLocalGame", 1.0f);
        }
	}
    
    private void OnDestroy()
    {
    }
    
    /// <summary>
    /// Each tracked mini card is made draggable exactly when its card's owner is the local player.
    /// The playerID argument is not read.
    /// </summary>
    private void HandleTurnChangedEvent(Player.PLAYER_ID playerID)
    {
        // Here we set the isDraggable property of the UIButton attached to the MiniCards to false if it's not the player turn, to prevent the players
        // from dragging the cards.
        // Limitation:  Only this script can alter the isDraggable property of these, as the UIButton.isEnabled seems not to properly retrieve and
        // set from the currently defined values in the Unity editor, it always defaults to true (not presented as editable in the editor either)
        foreach (GameObject cardGO in ifMiniCards) {
            if ((cardGO.GetComponent<IfCard>().Card.Owner == game.LocalPlayerID))
                cardGO.GetComponent<UIButton>().isDraggable = true;
            else
                cardGO.GetComponent<UIButton>().isDraggable = false;
        }
    }

    /// <summary>
    /// game.InitGrid must run before createGameObjects, which reads game.Grid cell by cell.
    /// SetupNodeGOs needs ifNodes and buttonWidth from createGameObjects. game.InitGame runs last,
    /// once the scene objects exist.
    /// </summary>
    private void InitLocalGame()
    {
        // Grid layout is defined in single scenario data, to keep it equal for a player against a level during puzzles and normal games
        string gridLayout = SinglePlayerGame.GetLayout();
        // A scenario without its own layout falls back to a random one from NodeGrid.
        if (gridLayout == null) gridLayout = NodeGrid.GetRandomLayout();

        game.InitGrid(gridLayout);
        
        // Remember to reverse up-down order when creating node GOs
        createGameObjects();
        SetupNodeGOs(game.LocalPlayerID); 
        game.InitGame();

        // Initialize the match data used for the game over screen
        if (!SinglePlayerGame.gameStarted) {
            System.Random r = new System.Random();

            // System.Random.Next excludes the upper bound, so this gives 0 to 9. It is later cast
            // to GameConstants.AI_NAMES to pick the displayed name.
            int indexOfAIName = r.Next(0, 10);
            
            // PLACEHOLDERS FOR NOW
            int level = XPManager.Instance.currentLevel;
            // Rating is 1000 to 1299, ratingChange 15 to 34 and rank 3000 to 3999. The multiplier
            // Next(2, 4) is 2 or 3, so a ratingChange of 20 gives a rankChange of 40 or 60.
            int rating = r.Next(1000, 1300);
            int ratingChange = r.Next(15,35);
            int rank = r.Next(3000, 4000);
            int rankChange = ratingChange*r.Next(2,  4);

            // The same change is used for a win and a loss, for both rank and rating.
            InitPlayerData opponent = new InitPlayerData();
            opponent.rank = rank;
            opponent.rankChangeIfLost = rankChange;
            opponent.rankChangeIfWon = rankChange;
            opponent.ratingChangeIfLost = ratingChange;
            opponent.ratingChangeIfWon = ratingChange;
                
            gameOverScreen.OpponentData = opponent;

            // get a level close to the player character level
            
            int prevLevel = 1000;
            // give 5 chances to find a level which is close enough
            for (int i = 0; i < 5; i++)
            {
                // Keeps the closest of five draws from 1 to 149, and replaces it only when a draw
                // is strictly closer. With level 10 and draws 50, 12, 8: 50 replaces 1000
                // (distance 40), 12 replaces it (distance 2), and 8 (also 2) does not.
                int val = r.Next(1, 150);
                if (Mathf.Abs(val - level) < Mathf.Abs(prevLevel - level))
                    prevLevel = val;
            }

            MainSupport.opponentLevel = prevLevel;
            
            // (Ab)using enums to access names short-hand
            string indexOfAIName2 = ((GameConstants.AI_NAMES) indexOfAIName).ToString();
            matchIntroView.BringIn(game.LocalPlayer.HeroCard.CardClass, MainSupport.playerNick, MainSupport.playerRating, game.OpposingPlayer.HeroCard.CardClass, indexOfAIName2, rating, false);
        } else {
            // Animating the intro screen            
            SinglePlayerGame singlePlayerGameRef = SinglePlayerGame.Instance;
			XPManager xpManager = XPManager.Instance;
            EnemyScenario chosenEnemy = singlePlayerGameRef.chosenEnemy;
            matchIntroView.BringIn(game.LocalPlayer.HeroCard.CardClass, MainSupport.playerNick, xpManager.currentLevel, chosenEnemy.hero.CardClass, chosenEnemy.GetScenarioName(), chosenEnemy.level, true);
        }
    }
    
    /// <summary>
    /// Runs the same build order as InitLocalGame. The layout comes from the chosen tutorial
    /// scenario type, with no random fallback.
    /// </summary>
    private void InitTutorialGame()
    {
        // Tutorial layout is defined by the tutorial scenario type
        string gridLayout = TutorialScenario.GetLayout(TutorialManager.Instance.chosenEnemy.scenarioType);
        // A missing layout is only logged, and InitGrid is still called with it.
        if (gridLayout == null) UnityEngine.Debug.Log ("No tutorial layout!");

        game.InitGrid(gridLayout);
        
        createGameObjects();
        SetupNodeGOs(game.LocalPlayerID); 
        game.InitGame();

        // Initialize dummy data for the tutorial match data used for the game over screen
        InitPlayerData opponent = new InitPlayerData();
        opponent.rank = 0;
        opponent.rankChangeIfLost = 0;
        opponent.rankChangeIfWon = 0;
        opponent.ratingChangeIfLost = 0;
        opponent.ratingChangeIfWon = 0;
           
        gameOverScreen.OpponentData = opponent;
        MainSupport.opponentLevel = 1;
        // The opponent's display name comes from the translation table.
        matchIntroView.BringIn(game.LocalPlayer.HeroCard.CardClass, MainSupport.playerNick, MainSupport.playerRating, game.OpposingPlayer.HeroCard.CardClass, Translations.GetString(1728), 0, false);
        // Input stays locked until the tutorial UI takes over. That UI is set up 0.8 s later in
        // DelayedTutorialUI.
        UIManager.instance.LockInput();
        Invoke("DelayedTutorialUI", 0.8f);
    }
    
    private void DelayedTutorialUI()
    {
        TutorialUIController.Instance.SetTutorialUI();
    }
    
	/// <summary>
	/// Returns the first tracked mini card whose card has the given ID. It searches the live list
	/// first, then the cards waiting in toBeDestroyed, so cards queued during a fight still show
	/// heal and strength effects. Returns null when nothing matches or when the search throws, and
	/// the exception is logged.
	/// </summary>
	public IfMiniCard GetMiniCardWithID(int cardID)
	{
		// This is just to make all dumb exceptions go away
		try
		{
			foreach (GameObject g in ifMiniCards)
			{
				IfMiniCard miniCard = g.GetComponent<IfMiniCard>();
				if ( miniCard != null )
                {
					if ( miniCard.Card != null && miniCard.Card.CardID == cardID )
						return miniCard;
				}
			}

			foreach (GameObject g in toBeDestroyed)
			{
				IfMiniCard miniCard = g.GetComponent<IfMiniCard>();
				if ( miniCard != null )
                {
					if ( miniCard.Card != null && miniCard.Card.CardID == cardID )
						return miniCard;
				}
			}
		}
		catch ( Exception e )
		{
			Debug.LogError ( "Minicard not found" );
			Debug.LogError ( e.Message + "\n" + e.StackTrace );
		}

		return null;
	}
	
	/// <summary>
	/// No opponent came: the server hears of it, and the play menu starts its online AI game.
	/// </summary>
	private void StartAIMatch()
	{
		// Tells the server that an AI match started. On an error nothing else happens. Otherwise a
		// one-shot handler is attached before ChangeState, so a state change raised straight away
		// is not missed. The handler waits for PlayMenu, detaches itself and triggers
		// OnlineAIGame.
		MessageCreator._StartedAIMatch((error, opponent) =>
		{
			if (error != null)
				return;
			// Declared as null first so the lambda can refer to its own delegate when it
			// unsubscribes.
			Action<State> playAI = null;
			playAI = state =>
			{
				if (state.state != STATES.PlayMenu)
					return;
				StateMachine.StateChanged -= playAI;
				StateMachine.Trigger(SM_EVENTS.OnlineAIGame);
			};
			StateMachine.StateChanged += playAI;
			StateMachine.ChangeState(STATES.PlayMenu);
		});
	}

	/// <summary>
	/// Callback for the InitPlayer message. It stops the pending StartAIMatch timer first, so the
	/// AI fallback cannot start once the server has answered. On an error the failure is only
	/// logged and no board is built.
	/// </summary>
	private void InitRemoteGame(string error, InitPlayerData[] playerData, Player.PLAYER_ID playerID, int gridType, int randomSeed, string boardLayout)
	{
		CancelInvoke("StartAIMatch");
		if ( error == null )
		{
			Debug.Log ("Received player init message. Starting as player: " + playerID);

            // Local Player
            InitPlayerData playerInitData = playerData[0];
			// playerData[0] describes the local player and playerData[1] the opponent. Both decks
			// come from MessageReplyHandler and keep their order because they are not shuffled.
			RemotePlayer p1 = new RemotePlayer(playerID, game, playController, playerInitData.deckSize);
			game.SetPlayerForID(p1, playerID);
            game.LocalPlayerID = playerID;
            p1.SetHeroCardWithClass(playerInitData.heroClass);
            p1.InitDeckWithoutShuffle(MessageReplyHandler.PlayerDeck.Select(c => new Deck.CardInfo(c)).ToList());

            // Opponent
			InitPlayerData opponentInitData = playerData[1];
            // The opponent's ID is derived from the local ID given by the server, so this client
            // can be P1 or P2.
            Player.PLAYER_ID p2id = Game.OpponentOfPlayerID(playerID);
			RemotePlayer p2 = new RemotePlayer(p2id, game, playController, opponentInitData.deckSize);
			game.SetPlayerForID(p2, p2id);
            p2.SetHeroCardWithClass(opponentInitData.heroClass);
            p2.InitDeckWithoutShuffle(MessageReplyHandler.OpponentDeck.Select(c => new Deck.CardInfo(c)).ToList());
               
            // The seed is set before InitGame, which runs below.
            game.RandomSeed = randomSeed;
            MainSupport.opponentLevel = opponentInitData.level;
			// full data is given to update any missings values that were not included in the match intro notification
			gameOverScreen.UpdateDataSources(playerInitData, opponentInitData);
            
			matchIntroView.BringIn(playerInitData.heroClass, playerInitData.name, playerInitData.rating, opponentInitData.heroClass, opponentInitData.name, opponentInitData.rating, false);
			MainSupport.playerRating = playerInitData.rating;
            
            // Same build order as the local path, but SetupNodeGOs gets the server-assigned ID, so
            // a P2 client sees the board rotated.
            game.InitGrid(boardLayout);

            // Remember to reverse up-down order when creating node GOs
			createGameObjects();
            SetupNodeGOs(playerID);
            game.InitGame();

			// If the incoming board layout was a mirror, request a poll later so that the opponents votes are recorded first.
			if ( game.PlayerIDWithTurn != game.LocalPlayerID )
				MessageCreator._StartPoll();
		}
		else
		{
			Debug.LogError ( error );
		}
	}


    /// <summary>
    /// Mirrors the subscriptions from Awake and Start. ShowResources is removed under the same
    /// condition used to add it in Start.
    /// </summary>
    private void OnDisable()
    {
        Node.CardPlayedOnNodeEvent -= CardPlayedOnNodeHandler;
        Creature.CreatureWasRemovedFromBoard -= HandleCreatureWasRemovedFromBoard;
        Card.CardDestroyedEvent -= CardDestroyedHandler;
        Creature.CreatureChangedClass -= CardChangedClassHandler;
        Creature.CreatureWasHealed -= CreatureWasHealedHandler;
        Creature.CreatureGotStrength -= CreatureGotStrengthHandler;
        // also unregister from game instance!
        if (Game.Instance != null)
        {
            Game.Instance.TurnChangedEvent -= HandleTurnChangedEvent;
        }

        if (TutorialManager.GameStarted && playController.GetType() == typeof(PlayController))
        {
            TutorialUIController.ShowResourcesEvent -= ShowResources;
        }
    }

    /// <summary>
    /// Fills game.Grid with a fixed 5x5 layout. The four corners are out-of-game obstruction cells,
    /// the red stronghold is at (2,0), the blue stronghold is at (2,4), and the other cells are
    /// plain, resource or neutral nodes.
    /// </summary>
    private void initGrid()
	{
		// Map preset
		PlayerEffect resourceONE = new PlayerEffect();
		// Each resource list holds one additive PlayerEffect. The three lists differ only in the
		// PlayerStats arguments.
		resourceONE.type = PlayerEffect.TYPE.ADDITIVE;
		resourceONE.pEffect = new PlayerStats(1, 1);
		
		List<PlayerEffect> resources1 = new List<PlayerEffect>();
		resources1.Add(resourceONE);
		
		PlayerEffect resourceTWO = new PlayerEffect();
		resourceTWO.type = PlayerEffect.TYPE.ADDITIVE;
		resourceTWO.pEffect = new PlayerStats(2, 1);
		
		List<PlayerEffect> resources2 = new List<PlayerEffect>();
		resources2.Add(resourceTWO);
		
		PlayerEffect resourceZERO = new PlayerEffect();
		resourceZERO.type = PlayerEffect.TYPE.ADDITIVE;
		resourceZERO.pEffect = new PlayerStats(0, 1);
		
		List<PlayerEffect> resources0 = new List<PlayerEffect>();
		resources0.Add(resourceZERO);
		
		// "Blue" (Player 1) stronghold
		NodeStats blueStrongholdStats = new NodeStats();
		blueStrongholdStats.deployableForP1 = true;
		blueStrongholdStats.canTarget = false;
		blueStrongholdStats.controlledBy = Node.NodeOwner.P1;
		blueStrongholdStats.deployableForOwner = true;

		List<PlayerEffect> blueStrongholdEffects = new List<PlayerEffect>(resources2);
		
		blueStrongholdStats.type = NodeStats.NODE_TYPE.STRONGHOLD;
		Stronghold blueStronghold = new Stronghold(blueStrongholdStats, blueStrongholdEffects);
		
		// "Red" (Player 2) stronghold
		blueStrongholdStats.SwapOwner();

		Stronghold redStronghold = new Stronghold(blueStrongholdStats, blueStrongholdEffects);
		
		// Neutral node
		NodeStats neutralNodeStats = new NodeStats();
		neutralNodeStats.deployableForOwner = true;
		neutralNodeStats.controlledBy = Node.NodeOwner.NEUTRAL;
		neutralNodeStats.canTarget = true;
		// Should probably just change to TARGET_HERO
		neutralNodeStats.type = NodeStats.NODE_TYPE.DEPLOY;
		
		// Actual grid
		NodeGrid grid = game.Grid;
		
		// Default, no effects node
		NodeStats noEffectsNodeStats = new NodeStats();
		noEffectsNodeStats.type = NodeStats.NODE_TYPE.NORMAL;
		noEffectsNodeStats.controlledBy = Node.NodeOwner.NEUTRAL;

		Node noEffectsNode = new Node(noEffectsNodeStats);

		// Resources (1)
		noEffectsNodeStats.type = NodeStats.NODE_TYPE.RESOURCE_1;
		Node node1 = new Node (noEffectsNodeStats, resources1);
		
		// Resources (2)
		noEffectsNodeStats.type = NodeStats.NODE_TYPE.RESOURCE_2;
		Node node2 = new Node (noEffectsNodeStats, resources2);
		
		// Neutral node
		Node neutralNode = new Node(neutralNodeStats, resources0);
		
		noEffectsNodeStats.outOfGame = true;
		// Obstruction node
		Node obstructionNode = new Node(noEffectsNodeStats);
		
		// Fill in map
		grid.SetNode(0, 0, new Node(obstructionNode));
		grid.SetNode(1, 0, new Node(noEffectsNode));
		grid.SetNode(2, 0, redStronghold);
		grid.SetNode(3, 0, new Node(noEffectsNode));
		grid.SetNode(4, 0, new Node(obstructionNode));
		
		grid.SetNode(0, 1, new Node(noEffectsNode));
		grid.SetNode(1, 1, new Node(node1));
		grid.SetNode(2, 1, new Node(noEffectsNode));
		grid.SetNode(3, 1, new Node(node1));
		grid.SetNode(4, 1, new Node(noEffectsNode));
		
		grid.SetNode(0, 2, new Node(node2));
		grid.SetNode(1, 2, new Node(noEffectsNode));
		grid.SetNode(2, 2, new Node(noEffectsNode));
		grid.SetNode(3, 2, new Node(noEffectsNode));
		grid.SetNode(4, 2, new Node(neutralNode));

		grid.SetNode(0, 3, new Node(noEffectsNode));
		grid.SetNode(1, 3, new Node(node1));
		grid.SetNode(2, 3, new Node(noEffectsNode));
		grid.SetNode(3, 3, new Node(node1));
		grid.SetNode(4, 3, new Node(noEffectsNode));
		
		grid.SetNode(0, 4, new Node(obstructionNode));
		grid.SetNode(1, 4, new Node(noEffectsNode));
		grid.SetNode(2, 4, blueStronghold);
		grid.SetNode(3, 4, new Node(noEffectsNode));
		grid.SetNode(4, 4, new Node(obstructionNode));
	}
	
	/// <summary>
	/// Walks rows y 0 to 4 and columns x 0 to 4, and instantiates one node prefab per cell under
	/// nodeParent. With a 2x2 button each step is 1.65, so cell (3,1) lands at x 4.95, y -1.65.
	/// </summary>
	private void createGameObjects()
	{
        Vector3 pos = new Vector3(0, 0, 0);
        GameObject go = null;
        UIButton b = null;
        
        // Iterate through grid manually to create correct positional nodes
        for (int y = 0; y < 5; y++)
		{
            for (int x = 0; x < 5; x++)
            {
                Node n = game.Grid.GetNode(x, y);
                // Out-of-game cells are also instantiated. This keeps the position advancing so
                // the remaining nodes keep their grid spacing.
                go = Instantiate(nodePrefab, pos,Quaternion.identity) as GameObject;
                go.transform.parent = nodeParent.transform;
                go.transform.localPosition = pos;

                //setting buttonsize for later, use node width + gap
                b = go.GetComponent<UIButton>();
				
				IfNode iNode = go.GetComponent<IfNode>();
				NodeStats stats = n.GetPersistentStats();

				iNode.SetNode(n);
                

                ifNodes.Add(iNode);
                // Each column moves right by the button width plus NODE_GAP.
                pos.x += b.width + NODE_GAP;
			
				if (stats.outOfGame == true)
				{
					// Destroy is deferred by Unity until the end of the frame, so b from this
					// object can still be read for the width and height below.
					Destroy(go);
					ifNodes.Remove(iNode);
				}
            }
            // Each new row goes down by the button height plus the gap, and x restarts at 0.
            pos.y -= (b.height + NODE_GAP);
            pos.x = 0;

            buttonWidth = b.width;
        }
    }

    /// <summary>
    /// P1 keeps the layout from createGameObjects. For P2 the cells are walked from (4,4) back to
    /// (0,0) and placed from the origin, which rotates the board by 180 degrees: cell (2,4), the
    /// blue stronghold, ends up in the top row, middle column.
    /// </summary>
    private void SetupNodeGOs(Player.PLAYER_ID localPlayer)
	{
		
		if (localPlayer == Player.PLAYER_ID.P1)
			return;

        Vector3 pos = new Vector3(0, 0, 0);
        for (int y = 4; y >= 0; y--)
        {
            for (int x = 4; x >= 0; x--)
            {
                Node n = game.Grid.GetNode(x, y);
                // Linear search for the node's GameObject. Out-of-game cells have no entry, so
                // nothing moves, but the position still advances.
                foreach (IfNode go in ifNodes)
                {
                    if (go.node == n)
                    {
                        go.gameObject.transform.localPosition = pos;
                    }
                }
                pos.x += buttonWidth + NODE_GAP;
            }
            // The vertical step uses buttonWidth as well, so rows here are spaced by the width.
            pos.y -= (buttonWidth + NODE_GAP);
            pos.x = 0;
        }
        
    }

    // Called when the game logic has a card played on a node.
    private void CardPlayedOnNodeHandler(Card card, Node node)
    {
		// Finds the tracked mini card with the same CardID, and if several match the last one
		// wins. With no match a new one is created and tracked. The node's GameObject is then
		// found by reference.
		bool newCard = false;
        GameObject miniCard = null;

        // Handle Minicards  
        foreach (GameObject go in ifMiniCards)
        {
            if (go.GetComponent<IfCard>().Card.CardID == card.CardID)
            {
                miniCard = go;
            }
        }

        // Unity's object conversion to bool treats a destroyed GameObject as false as well as
        // null.
        if (!miniCard)
		{
            miniCard = CardToPrefab.GetMiniCardInstance(card, true, true, true, false);
			ifMiniCards.Add(miniCard);
			newCard = true;
		}
		
        GameObject nodeGO = null;

        // Handle Nodes
        foreach (IfNode go in ifNodes)
        {
            if (go.node == node)
            {
                nodeGO = go.gameObject;
            }
        }
        
        // During a fight the move is only recorded. A new card is also parented to its node,
        // hidden, and queued for deploy, so ExecuteDelayed both slides and reveals it.
        if ( MainGameUIController.Instance.OngoingFight )
        {
			// The struct is declared without new. C# accepts it because both fields are assigned
			// before it is added to the list.
			DelayedMove move;

            move.go = miniCard;
			move.parent = nodeGO;
            delayedMoves.Add(move);

			if ( newCard )
			{
				// Each new card is placed in their corresponding node
				miniCard.transform.parent = nodeGO.transform;
				miniCard.transform.localPosition = miniCardLocalPosition;
				miniCard.SetActive(false);
				
				DelayedDeploy deploy = new DelayedDeploy();
				deploy.go = miniCard;
				delayedDeploys.Add(deploy);
			}
        }
        else
        {
			if ( newCard == true )
			{
				// Each new card is placed in their corresponding node
				miniCard.transform.parent = nodeGO.transform;
				miniCard.transform.localPosition = miniCardLocalPosition;
				AudioManager.Instance.PlaySfx(SFX.PlayUnitCard);
			}
            else {
                // An existing card has a parent already, so it is animated across to the new node
                // instead of being placed there.
                StartCoroutine(MoveCreatureToNode(miniCard, nodeGO));
			}
		}
    }

    /// <summary>
    /// Matches the mini card by Card reference, not by ID, and handles only the first match.
    /// </summary>
    private void CardDestroyedHandler(Card card)
    {
        foreach (GameObject go in ifMiniCards)
        {
            IfCard refer = go.GetComponent<IfCard>();
            if (refer.Card == card)
            {
                // Animate the fall of the card here.
                if (MainGameUIController.Instance.OngoingFight)
                {
                    // Queued cards stay findable through GetMiniCardWithID until ExecuteDelayed
                    // destroys them.
                    toBeDestroyed.Add(go);

                    AutoSpriteControlBase spriteBase = go.GetComponent<AutoSpriteControlBase>();
                    if (spriteBase != null)
                    {
                        spriteBase.CancelDrag();
                        spriteBase.IsDraggable = false;
                    }

                    // Do not affect the destroyed card if it ends up being updated again.
                    ifMiniCards.Remove(go);
                }
                else
                {
                    // Tutorial special case: in the RULES_2 tutorial on turn 6, turn part 0,
                    // destruction waits in WaitForUnzoom. The card is still tracked, so the later
                    // call finds it again.
                    if ((TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_2) &&
                        (Game.Instance.TurnNumber == 6) &&
                        (TutorialUIController.Instance.TurnPart == 0))
                    {
                        StartCoroutine(WaitForUnzoom(card));
                    }
                    else
                    {
                        iTweenHelper.FadeOutGameObject(go, destroyedUnitFadeOutTime, 0f);
                        Destroy(go, destroyedUnitFadeOutTime);
                        AudioManager.Instance.PlaySfx(SFX.DestroyUnit);

                        AutoSpriteControlBase spriteBase = go.GetComponent<AutoSpriteControlBase>();
                        if (spriteBase != null)
                        {
                            spriteBase.CancelDrag();
                            spriteBase.IsDraggable = false;
                        }

                        // Do not affect the destroyed card if it ends up being updated again.
                        ifMiniCards.Remove(go);
                    }
                }
                // Leaving right after Remove also stops the foreach before the changed list is
                // enumerated again, which would otherwise throw.
                break;
            }
        }
    }

    /// <summary>
    /// Skips one frame first, then waits until the UI is back in NORMAL mode plus 0.75 s, and then
    /// runs CardDestroyedHandler again for the same card.
    /// </summary>
    private IEnumerator WaitForUnzoom(Card card)
    {
        yield return null;

        // Wait for zoom closure
        while (MainGameUIController.Instance.UIMode != MainGameUIController.UI_MODE.NORMAL)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.75f);
        CardDestroyedHandler(card);
    }

    private void CreatureTookDamageHandler(Creature critter, int points)
    {
        // Looks up the creature's mini card by its CardID and shows the damage points on it.
        IfMiniCard miniCard = GetMiniCardWithID(critter.CardID);
        miniCard.DisplayDamage(points);
    }

    private void CreatureWasHealedHandler(Creature critter, int points)
    {
        // Tolerates a missing mini card, so heal and strength events for cards that are no longer
        // tracked are ignored.
        IfMiniCard miniCard = GetMiniCardWithID(critter.CardID);
        if(miniCard != null)
            miniCard.DisplayHeal(points);
    }

    private void CreatureGotStrengthHandler(Creature critter, int points)
    {
        IfMiniCard miniCard = GetMiniCardWithID(critter.CardID);
        if (miniCard != null)
            miniCard.DisplayStrength(points);
    }
    
    /// <summary>
    /// A class change is shown as a removal followed by a new play on the creature's HostNode. The
    /// old mini card has already left ifMiniCards, so CardPlayedOnNodeHandler creates a fresh
    /// prefab for the new class.
    /// </summary>
    private void CardChangedClassHandler(Creature critter, int newClass)
    {
    	HandleCreatureWasRemovedFromBoard(critter);
    	CardPlayedOnNodeHandler(critter, critter.HostNode);
    }
    
    private void HandleCreatureWasRemovedFromBoard(Creature critter)
    {
        IfMiniCard miniCard = GetMiniCardWithID(critter.CardID);
        // Untracked before the fade, so events during the fade no longer find this object.
        ifMiniCards.Remove(miniCard.gameObject);
        iTweenHelper.FadeOutGameObject(miniCard.gameObject, destroyedUnitFadeOutTime, 0f);
        Destroy(miniCard.gameObject, destroyedUnitFadeOutTime);
        
        AutoSpriteControlBase spriteBase = miniCard.GetComponent<AutoSpriteControlBase>();
        if (spriteBase != null)
        {
            spriteBase.CancelDrag();
            spriteBase.IsDraggable = false;
        }
        
        Debug.Log ( "Card removed from board (not destroyed)." );
    }


    /// <summary>
    /// Plays the changes queued during a fight, in this order: destroy the queued cards, start the
    /// queued moves, then reveal the deployed cards. All three queues are empty afterwards.
    /// </summary>
    public void ExecuteDelayed()
    {
		foreach ( GameObject go in toBeDestroyed )
        {
            AudioManager.Instance.PlaySfx(SFX.DestroyUnit);
            iTweenHelper.FadeOutGameObject(go, destroyedUnitFadeOutTime, 0f);
            Destroy(go, destroyedUnitFadeOutTime);

            AutoSpriteControlBase spriteBase = go.GetComponent<AutoSpriteControlBase>();
            if (spriteBase != null)
            {
                spriteBase.CancelDrag();
                spriteBase.IsDraggable = false;
            }
        }
		toBeDestroyed.Clear();


        foreach (DelayedMove move in delayedMoves)
        {
            // The coroutine runs on this component, so it can start while a newly deployed card is
            // still inactive.
            StartCoroutine(MoveCreatureToNode(move.go, move.parent));
        }

		foreach ( DelayedDeploy deploy in delayedDeploys )
		{
			// Unity's null check also skips deploy objects that were destroyed while waiting.
			if ( deploy.go != null )
				deploy.go.SetActive(true);
		}
        
        delayedMoves.Clear();
		delayedDeploys.Clear();
    }
    
    
    /// <summary>
    /// Raises OngoingAnimation for the duration of the move. Setting the parent keeps the world
    /// position, so the card visibly slides from its old place to miniCardLocalPosition on the new
    /// node.
    /// </summary>
    private IEnumerator MoveCreatureToNode(GameObject critter, GameObject node)
    {
        MainGameUIController.Instance.OngoingAnimation = true;
        
        AudioManager.Instance.PlaySfx(SFX.MoveUnit);
        critter.transform.parent = node.transform;
        AutoSpriteControlBase spriteBase = critter.GetComponent<AutoSpriteControlBase>();

        spriteBase.IsDraggable = false;

        iTween.MoveTo(critter, iTween.Hash("position", miniCardLocalPosition, "islocal",true, "time",0.5f, "easetype",iTween.EaseType.easeOutSine));
        // Waits slightly longer than the 0.5 s tween, so dragging is only re-enabled once the card
        // has arrived.
        yield return new WaitForSeconds(0.6f);
        
        spriteBase.IsDraggable = true;
        
        MainGameUIController.Instance.OngoingAnimation = false;
    }


    /// <summary>
    /// Queued by CardPlayedOnNodeHandler during a fight and replayed by ExecuteDelayed through
    /// MoveCreatureToNode.
    /// </summary>
    private struct DelayedMove
    {
        public GameObject go, parent;
    }

    /// <summary>
    /// Only go is read, in ExecuteDelayed, which activates it.
    /// </summary>
    private struct DelayedDeploy
    {
        public GameObject go;
		public GameObject parent;
    }

    #region Public Static Setup Methods

	public static void StartOfflineGame(bool onlineAI)
    {
		// Passes slot -1. With onlineAI false this reaches the "No deck chosen" exception; with
		// onlineAI true the slot is replaced by the saved choice.
		StartOfflineGame ( onlineAI, -1 );
	}

	public static void StartOfflineGame(bool onlineAI, int deckSlot)
	{
		// The game starts with no players. Both are registered near the end, just before the state
		// change to MainGame.
		Game offline = new Game(null, null, Game.GameType.LOCAL_AI);
		PlayController play = new PlayController(offline);
		
		Player.PLAYER_ID p1ID = Player.PLAYER_ID.P1;
		Player.PLAYER_ID p2ID = Game.OpponentOfPlayerID(p1ID);
		
		Player p1 = new Player(p1ID, offline, play);

		AIOpponent p2 = new AIOpponent(p2ID, offline, play);
        // Default AI level. The scenario branch below overrides it with the scenario's level.
        p2.SetLevel(15);

        if (onlineAI)
            deckSlot = SaveManager.GetLastChosenDeck();
        
		if (deckSlot < 0)
			throw new Exception("No deck chosen");


        DeckData playerDeck = CardStorage.Instance.GetDeck(deckSlot);
		p1.SetHeroCardWithClass(playerDeck.heroId);

		List<Deck.CardInfo> cardInfos = new List<Deck.CardInfo>();
		// Expands counted entries into single cards, so an entry with count 3 adds three CardInfo
		// objects of that class.
		foreach (CardCountData cardCount in playerDeck.cards)
		{
			for (int i = 0; i < cardCount.count; i++)
			{
				Deck.CardInfo info = new Deck.CardInfo(cardCount.cardClass);
				cardInfos.Add(info);
			}
		}
		
        p1.InitDeck(cardInfos);


		// Scenario games give the AI the scenario's hero and deck; the online AI takes one of the
		// built-in decks.
		if (!onlineAI)
		{
            EnemyScenario chosenEnemy = SinglePlayerGame.Instance.chosenEnemy;
			int aiHeroClass = chosenEnemy.hero.CardClass;
			// The AI deck is chosen by the scenario hero's class and its star rating, while the AI
			// level uses the scenario's level.
			int level = chosenEnemy.starRating;
			List<Deck.CardInfo> aiCardInfos = CardManager.GetSingleplayerAIDeck(aiHeroClass, level);
            p2.SetLevel(chosenEnemy.level);
            MainSupport.opponentLevel = chosenEnemy.level;
			p2.SetHeroCardWithClass ( aiHeroClass );
			p2.InitDeck(aiCardInfos);
		}
		else
		{
			int aiHeroClass;
			// The int overload of UnityEngine.Random.Range excludes the maximum, so one of the
			// built-in decks 1 to 4 is chosen. It also returns its hero class through out.
			p2.InitDeck(CardManager.GetDeck(UnityEngine.Random.Range(1, 5), out aiHeroClass));
			p2.SetHeroCardWithClass(aiHeroClass);
		}

		offline.SetPlayerForID(p1, p1ID);
		offline.SetPlayerForID(p2, p2ID);
		
		offline.LocalPlayerID = p1ID;
		
		StateMachine.ChangeState(STATES.MainGame);
    }

    // adapted from above
	public static void StartTutorialGame(int deckSlot, int aiDeckSlot)
	{
		// Exactly one of tutorialAI and p2 is created, depending on whether this is one of the
		// first three tutorials. Only that one is set up and registered as P2 further down.
		Game offline = new Game(null, null, Game.GameType.TUTORIAL);
		PlayController play = new PlayController(offline);
		
		Player.PLAYER_ID p1ID = Player.PLAYER_ID.P1;
		Player.PLAYER_ID p2ID = Game.OpponentOfPlayerID(p1ID);
		
		Player p1 = new Player(p1ID, offline, play);
		TutorialOpponent tutorialAI = null; // just to ensure the normal AI is not called in the scenario where we are in the first three tutorial games
		AIOpponent p2 = null;

		if (TutorialManager.Instance.IsOneOfTheFirstThreeTutorials) {
			tutorialAI = new TutorialOpponent(p2ID, offline, play);
		} else {
			p2 = new AIOpponent(p2ID, offline, play);
			p2.SetLevel(15);
		}
        
		if (deckSlot < 0)
			throw new Exception("No deck chosen");

		List<Deck.CardInfo> cardInfos = new List<Deck.CardInfo>();
		DeckData playerDeck = null;

		// Slots 0 to 3 use the scripted deck for the current tutorial. Slots 1 to 3 each fix a
		// hero class, and slot 0 sets none here.
		if (deckSlot <= 3) {
			cardInfos = SinglePlayerDecks.GetTutorialPlayerDeck((int)TutorialManager.Instance.CurrentTutorial);
			if (deckSlot == 1) {
				p1.SetHeroCardWithClass(62);				
			} else if (deckSlot == 2) {
				p1.SetHeroCardWithClass(13);
			} else if (deckSlot == 3) {
				p1.SetHeroCardWithClass(50);
			}
		} else {
			
			// Higher slots use the first valid saved deck. If there is none, a random built-in
			// deck 1 to 4 and its hero are used.
			playerDeck = CardStorage.Instance.GetFirstValidDeck();
			if (playerDeck == null)
			{
				int heroClass;
				List<Deck.CardInfo> deckInfos = CardManager.GetDeck(UnityEngine.Random.Range(1, 5), out heroClass);
				
				p1.SetHeroCardWithClass(heroClass);
				cardInfos = deckInfos;
			}
			else
			{
				p1.SetHeroCardWithClass(playerDeck.heroId);
				
				foreach (CardCountData cardCount in playerDeck.cards)
				{
					for (int i = 0; i < cardCount.count; i++)
					{
						Deck.CardInfo info = new Deck.CardInfo(cardCount.cardClass);
						cardInfos.Add(info);
					}
				}
			}

		}

		// The same DontShuffle flag decides shuffling for both the player's deck and the AI's
		// deck.
		if (TutorialHandler.Instance.DontShuffle) {
			p1.InitDeckWithoutShuffle(cardInfos);
		} else {
			p1.InitDeck(cardInfos);
		}

		List<Deck.CardInfo> aiCardInfos = null;

		// RULES_1 to RULES_3 map to AI decks 1 to 3. The AI tutorials choose the AI deck and
		// replace the enemy hero based on the player's hero class. Any other scenario type throws.
		switch (TutorialManager.Instance.chosenEnemy.scenarioType) {
			case TutorialScenario.TutorialScenarioType.RULES_1:
				aiCardInfos = SinglePlayerDecks.GetTutorialAIDeck(1);
				break;
			case TutorialScenario.TutorialScenarioType.RULES_2:
				aiCardInfos = SinglePlayerDecks.GetTutorialAIDeck(2);
				break;
			case TutorialScenario.TutorialScenarioType.RULES_3:
				aiCardInfos = SinglePlayerDecks.GetTutorialAIDeck(3);
				break;
			case TutorialScenario.TutorialScenarioType.AI_STARTER:

				// remove the warlord from the deck as he is used at the beginning of the tutorial.
				int playerHeroClass = p1.HeroCard.CardClass;
				// The hero classes listed here get AI deck 4 against a copy of card 79. Every
				// other hero gets deck 5 against a copy of card 13.
				switch (playerHeroClass) {
				case 2:
				case 13:
				case 62:
				case 92:
				case 101:
					aiCardInfos = SinglePlayerDecks.GetTutorialAIDeck(4);
					TutorialManager.Instance.chosenEnemy.hero = CardManager.GetCopyOfCard(79) as Hero;
					break;
				default:
					aiCardInfos = SinglePlayerDecks.GetTutorialAIDeck(5);
					TutorialManager.Instance.chosenEnemy.hero = CardManager.GetCopyOfCard(13) as Hero;
					break;

				}
				break;
		// The hero of the deck the player plays, saved or built-in, decides the AI deck.
		case TutorialScenario.TutorialScenarioType.AI_CUSTOM:
                    
			// remove the warlord from the deck as he is used at the beginning of the tutorial.
			if (p1.HeroCard.CardClass == 65 || p1.HeroCard.CardClass == 47 || p1.HeroCard.CardClass == 50 || p1.HeroCard.CardClass == 79 || p1.HeroCard.CardClass == 102 || p1.HeroCard.CardClass == 141 || p1.HeroCard.CardClass == 142 || p1.HeroCard.CardClass == 151 || p1.HeroCard.CardClass == 152) {         
				aiCardInfos = SinglePlayerDecks.GetTutorialAIDeck(7);
				TutorialManager.Instance.chosenEnemy.hero = CardManager.GetCopyOfCard(13) as Hero; 
			} 
			if (p1.HeroCard.CardClass == 13 || p1.HeroCard.CardClass == 62 || p1.HeroCard.CardClass == 2 || p1.HeroCard.CardClass == 92 || p1.HeroCard.CardClass == 101)  {
				aiCardInfos = SinglePlayerDecks.GetTutorialAIDeck(6);
				TutorialManager.Instance.chosenEnemy.hero = CardManager.GetCopyOfCard(79) as Hero; 
			}
                    break;
			default:
				throw new Exception("Invalid tutorial scenario type for cards");
			}
	
        // hack since the tutorialScenario is set up for the DB, but these are specific tuts, without a character pick
        TutorialScenario chosenEnemy = TutorialManager.Instance.chosenEnemy;
        // Read after the switch, so any hero replaced above is the one the AI uses.
        int aiHeroClass = chosenEnemy.hero.CardClass;
        MainSupport.opponentLevel = 1;

		if (p2 != null) {
			p2.SetHeroCardWithClass ( aiHeroClass );

			if (TutorialHandler.Instance.DontShuffle) {
				p2.InitDeckWithoutShuffle (aiCardInfos);
			} else {
				p2.InitDeck (aiCardInfos);
			}

			offline.SetPlayerForID (p2, p2ID);
		}

		if (tutorialAI != null) {
			tutorialAI.SetHeroCardWithClass ( aiHeroClass );

			if (TutorialHandler.Instance.DontShuffle) {
				tutorialAI.InitDeckWithoutShuffle (aiCardInfos);
			} else {
				tutorialAI.InitDeck (aiCardInfos);
			}

			offline.SetPlayerForID (tutorialAI, p2ID);
		}

		offline.SetPlayerForID(p1, p1ID);
		
		offline.LocalPlayerID = p1ID;
		
		StateMachine.ChangeState(STATES.MainGame);
	}

    #endregion

    #region Tutorial specials

    /// <summary>
    /// Unhides the resource sprite on each tracked mini card. It finds the child named
    /// CardStatIndicatorTable(Clone), then its Resource child, and calls Hide(false) on the
    /// PackedSprite inside.
    /// </summary>
    private void ShowResources()
    {
        foreach (GameObject go in ifMiniCards)
        {
            if (go != null) {
                go.transform.FindChild("CardStatIndicatorTable(Clone)").FindChild("Resource").GetComponentInChildren<PackedSprite>().Hide(false);
            }
        }
    }

    #endregion
}
