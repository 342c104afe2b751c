/*
 * Game keeps one match's state: the two players, a 5x5 node grid, the turn owner and counter, a
 * game-over flag and a seeded random generator. It is reachable through a static instance. After
 * construction, InitGrid fills the grid from a board string, then InitGame raises GameStarting and
 * calls ChangeTurn. ChangeTurn flips the turn owner, runs Customization.NewTurn and sends
 * start-of-turn triggers to grid cards and both heroes. GameOver sets a flag that makes later
 * ChangeTurn calls do nothing. EvaluationFunction scores the state for the AI search as P2's
 * rating minus P1's, and Release clears the static instance and every event.
 */
using System;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using Random = System.Random;

/// <summary>
/// overall game manager
/// this will keep track of whos turn it is and of the players of the match.
/// </summary>
namespace GarbeRio.GameEngine
{
    public class Game
    {
		public enum VictoryType
		{
			Domination,
			Conquer,
			Forfeit,
			Time_Out,
			Lost_Connection
		}

		public enum GameType
		{
			LOCAL_HOTSEAT,
            LOCAL_AI,
            REMOTE,
			SERVER,
            FRIEND_MATCH,
            TUTORIAL

        }

		/// <summary>
		/// Weights used by SumRatingForPlayer; this value is returned at once when any creature
		/// stands on the opponent's stronghold, so it dominates every other term.
		/// </summary>
		public const int AI_SCORE_FOR_WINNING_MOVE = 100000;
		/// <summary>
		/// Each creature adds this minus its distance to the enemy stronghold: at distance 2 it
		/// adds 4, at distance 7 it adds -1.
		/// </summary>
		public const int AI_DISTANCE_FROM_STRONGHOLD_COEFFICIENT = 6;
		public const int AI_PLAYERSTATS_RESOURCE_MULTIPLIER = 4;
		public const int AI_PLAYERSTATS_DOMINATION_MULTIPLIER = 1;
		public const int AI_HANDCARD_COUNT_MULTIPLIER = 2;
		public const int AI_HERO_ABILITY_NOT_USED_SCORE = 2;
        /// <summary>
        /// Slot 0 holds P1 and slot 1 holds P2, which is the order SetPlayerForID writes and
        /// PlayerWithTurn reads.
        /// </summary>
        protected Player[] players;

        protected NodeGrid grid;

        //player 1 always goes first
        protected Player.PLAYER_ID playerWithTurn;
        /// <summary>
        /// Raised by each ChangeTurn, including the one in InitGame, so the opening turn is number
        /// 1.
        /// </summary>
        protected int turnNumber;
        /// <summary>
        /// Set only by GameOver and never cleared here; once true, ChangeTurn and further GameOver
        /// calls return immediately.
        /// </summary>
        protected bool gameOver;

        protected Player.PLAYER_ID localPlayerID;
        protected string boardLayout;

        protected Random randomizer;
        protected int randomSeed;

        protected GameType type;

        protected PlayController playController;

        protected Creature previousUnitDeployed;

		/// <summary>
		/// When true, ChangeTurn skips the QuestManager end-turn trigger, so AI search copies do
		/// not advance quests.
		/// </summary>
		public bool AI_COPY = false;

		/// <summary>
		/// Events start with empty handlers, so raising them with no subscribers still works until
		/// Release sets them to null.
		/// </summary>
		public event Action<Player.PLAYER_ID> TurnChangedEvent = (a) => { };
        public event Action<Player.PLAYER_ID, VictoryType, GameType> GameOverEvent = (a, b, c) => { };
        public event Action GameStarting = () => { };

        #region Initialization

        /// <summary>
        /// Set by the public constructor and cleared by Release; a non-server game cannot be built
        /// while it is set.
        /// </summary>
        private static Game _instance = null;

		/// <summary>
		/// Only allocates the player slots; grid, seed, type and the static instance stay unset.
		/// </summary>
		protected Game()
        {
            players = new Player[2];
        }

        public Game(Player p1, Player p2, GameType gameType)
        {
            players = new Player[2];

            // A second game throws unless it is a SERVER game, which is built anyway and replaces
            // the static instance.
            if (_instance != null && gameType != GameType.SERVER)
                throw new InvalidOperationException("A game has already been created");

            // Board size is fixed here; InitGrid later writes the layout into this existing grid.
            grid = new NodeGrid(5, 5);
            players[0] = p1;
            players[1] = p2;

            type = gameType;


            // The seed comes from the tick count, so matches differ unless RandomSeed is assigned
            // afterwards.
            randomSeed = Environment.TickCount;
            randomizer = new Random(randomSeed);

            _instance = this;
        }

        public static Game Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Maps the current type to a display label; the default branch covers values outside the
        /// enum.
        /// </summary>
        public string getGameTypeDescription()
        {
            string desc = string.Empty;

            switch (type)
            {
                case GameType.FRIEND_MATCH:
                    desc = "Friend Match";
                    break;
                case GameType.LOCAL_AI:
                    desc = "Local AI";
                    break;
                case GameType.LOCAL_HOTSEAT:
                    desc = "Local Hotseat";
                    break;
							case GameType.REMOTE:
								desc = "Net Match";
								break;
                case GameType.SERVER:
                    desc = "Server Match";
                    break;
							case GameType.TUTORIAL:
								desc = "Tutorial";
								break;
                default:
                    desc = "unknown type";
                    break;
            }

            return desc;
        }

		/// <summary>
		/// Linear search over both slots; returns null when neither player has the id.
		/// </summary>
		public Player PlayerWithID(Player.PLAYER_ID id)
        {
            foreach (Player p in players)
            {
                if (p.PlayerID == id)
                    return p;
            }
            return null;
        }

        // static method to return the opponent of a given player's id
		public static Player.PLAYER_ID OpponentOfPlayerID(Player.PLAYER_ID pID)
        {
            // Any value other than P1 maps to P1.
            return (pID == Player.PLAYER_ID.P1) ? Player.PLAYER_ID.P2 : Player.PLAYER_ID.P1;
        }

        //initialize the grid from a board definition, a grid must already be made which will hold the values of the updated grid initialization
        public void InitGrid(string boardDefinition)
        {
            // Kept so BoardLayout can return the exact string that built the grid.
            boardLayout = boardDefinition;
            NodeGridInitializer.InitFromString(grid, boardDefinition);
        }

        //some initialization dependent on whichever grid is active   
        public void InitGame()
        {
            if (AIExtensions.OkToFireEvents())
            {
                GameStarting.Invoke();
            }

            // Setting P2 first makes ChangeTurn's flip land on P1, so P1 takes turn 1 and its
            // start-of-turn triggers fire.
            playerWithTurn = Player.PLAYER_ID.P2;
            ChangeTurn();
        }

        //call this to clean up the game state when the current game is over
        public void GameOver(Player.PLAYER_ID winner, VictoryType vt) {
			// Makes GameOver run once: a later call cannot change the result or raise
			// GameOverEvent again.
			if (gameOver)
				return;

			gameOver = true;

			if (AIExtensions.OkToFireEvents()) {
				GameOverEvent(winner, vt, type);
			}
        }

        #endregion

        #region Turns

        //update the gamestate to signal that the turn has passed
        public void ChangeTurn()
        {
			if (gameOver)
				return;
				
            turnNumber++;

            // P1 becomes P2; any other value, including P2, becomes P1.
            playerWithTurn = (playerWithTurn != Player.PLAYER_ID.P1) ? Player.PLAYER_ID.P1:Player.PLAYER_ID.P2;

            // In hotseat play, both players share one seat, so the local player follows whoever
            // has the turn.
            if (type == GameType.LOCAL_HOTSEAT)
                LocalPlayerID = playerWithTurn;

            #region Customization New Turn
            Customization.NewTurn(this, turnNumber);
            #endregion

            #region turn abilities setup

            // Both the early and late trigger belong to the player whose turn is starting.
            GameConstants.Trigger parseEarly, parseLate;

            if (playerWithTurn == Player.PLAYER_ID.P1)
            {
                parseEarly = GameConstants.Trigger.START_OF_TURN_P1_EARLY;
                parseLate = GameConstants.Trigger.START_OF_TURN_P1_LATE;
            }
            else
            {
                parseEarly = GameConstants.Trigger.START_OF_TURN_P2_EARLY;
                parseLate = GameConstants.Trigger.START_OF_TURN_P2_LATE;
            }

            //relay the turn order triggers
            grid.RelayTriggerToAllCards(parseEarly);
            grid.RelayTriggerToAllCards(parseLate);
            // Heroes get the triggers after all grid cards, the active hero before the opponent's,
            // and each receives the same active player's early then late trigger.
            PlayerWithID(playerWithTurn).HeroCard.Trigger(parseEarly);
            PlayerWithID(playerWithTurn).HeroCard.Trigger(parseLate);
            PlayerWithID(OpponentOfPlayerID(playerWithTurn)).HeroCard.Trigger(parseEarly);
            PlayerWithID(OpponentOfPlayerID(playerWithTurn)).HeroCard.Trigger(parseLate);
            #endregion
            if (AIExtensions.OkToFireEvents())
            {
                TurnChangedEvent(playerWithTurn);
            }
            // Only the real game reports the turn to QuestManager; AI copies skip it.
            if (!AI_COPY)
            {
                QuestManager.Instance.Trigger(QuestManager.Triggers.END_TURN);
            }
        }
        #endregion

        /// <summary>
        /// Ids other than P1 and P2 are ignored, leaving both slots unchanged.
        /// </summary>
        public void SetPlayerForID(Player player, Player.PLAYER_ID pID)
        {
            if (pID == Player.PLAYER_ID.P1)
            {
                players[0] = player;
            }
            else if (pID == Player.PLAYER_ID.P2)
            {
                players[1] = player;
            }
        }

        //properties for accessing parameters
			public Player[] Players {
				get { return players; }
			}

			public Player.PLAYER_ID PlayerIDWithTurn {
				get {
					return playerWithTurn;
				}
			}

			public Player.PLAYER_ID PlayerIDNotWithTurn {
				get {
					return OpponentOfPlayerID (PlayerIDWithTurn);
				}
			}

        /// <summary>
        /// Indexes the slots directly instead of searching by PlayerID, so it relies on slot 0
        /// being P1.
        /// </summary>
        public Player PlayerWithTurn()
        {
            if (playerWithTurn == Player.PLAYER_ID.P1)
                return players[0];
            return players[1];
        }

		/// <summary>
		/// Assigned automatically by ChangeTurn in hotseat games; other game types must set it
		/// themselves.
		/// </summary>
		public Player.PLAYER_ID LocalPlayerID {
			get { return localPlayerID; }
			set { localPlayerID = value; }
		}

		public Player LocalPlayer {
			get { return PlayerWithID (localPlayerID); }
		}

		public Player OpposingPlayer {
			get { return PlayerWithID (OpponentOfPlayerID (localPlayerID)); }
		}

		public int TurnNumber {
			get { return turnNumber; }
		}

		public PlayController PlayController {
			get { return playController; }
			set { playController = value; }
		}

		public System.Random Randomizer {
			get { return randomizer; }
		}

		public string BoardLayout {
			get { return boardLayout; }
		}

        public int RandomSeed
        {
            get { return randomSeed; }
            // SERVER games ignore the assignment. Other game types get a fresh Random, so the
            // number sequence restarts from the new seed.
            set
            {
                //never change the randomseed for server matches because issues will arise
                if (type != GameType.SERVER)
                {
                    randomSeed = value;
                    randomizer = new Random(randomSeed);
                }
            }
        }

		public GameType Type {
			get { return type; }
		}

		public Creature PreviousUnitDeployed {
			get { return previousUnitDeployed; }
			set { previousUnitDeployed = value; }
		}

		public NodeGrid Grid {
			get { return grid; }
			set { grid = value; }
		}

		public bool IsGameOver {
			get {
				return gameOver;
			}
		}

    #region Release And Events

        /// <summary>
        /// Does nothing when no game exists; afterwards a new Game of any type can be constructed.
        /// </summary>
        public static void Release()
        {
            if (_instance != null)
            {
                _instance.ReleaseAndClearEvents();
            }
        }

        /// <summary>
        /// Drops the static reference and every subscriber of the three events.
        /// </summary>
        private void ReleaseAndClearEvents()
        {

            _instance = null;
            GameStarting = null;
            GameOverEvent = null;
            TurnChangedEvent = null;
        }

    #endregion


    #region AI
        // define the board evaluation function for the AI gamestate search
        public int EvaluationFunction()
        {
            // calculate the score of both players,


            // we want the AI to be the max, so  we need a higher number for P2, and a lower number for P1

            int p1Score = SumRatingForPlayer(Player.PLAYER_ID.P1);
            int p2Score = SumRatingForPlayer(Player.PLAYER_ID.P2);
            // Positive values favour P2, the maximizing side. For example, P2 rated 40 and P1
            // rated 25 gives 15.
            return p2Score - p1Score;

        }

        // return the sum total of all card scores for a given player
        public int SumRatingForPlayer(Player.PLAYER_ID playerID){
			// Sums creature scores, stronghold proximity, grid score, resources, domination, hand
			// size and hero readiness for one player. It stops early on a winning position.
			List<Creature> playerCreatures = Grid.GetCreaturesForPlayer(playerID);
			int totalScore = 0;
            int creatureTotalScore = 0;
            Player player = PlayerWithID(playerID);
            Node playerStronghold =player.Stronghold;

			Player opponent = PlayerWithID(OpponentOfPlayerID(playerID));
			Node opponentStronghold = opponent.Stronghold;

            // An empty own stronghold adds 3.
            if (playerStronghold.Card == null)
            {
                totalScore += 3;
            }

            if (playerCreatures.Count == 0)
            {
                creatureTotalScore -= 10; // if there are no creatures for the player, then the AI should conisder this an undesirable gamestate
            }
            else{
			    foreach (Creature card in playerCreatures){
                    // add the score of the card
                    creatureTotalScore += card.GetCurrentScore();

                    // now add a bonus if the card is close to the enemy stronghold

                    int distance = Grid.GetDistanceBetweenNodes(card.HostNode, opponentStronghold);
                    // A creature standing on the enemy stronghold returns at once, skipping every
                    // later term.
                    if (distance == 0)
                        return AI_SCORE_FOR_WINNING_MOVE;
                    // Adds the proximity term for this creature, e.g. 6 - 3 = 3 at distance 3.
                    totalScore += AI_DISTANCE_FROM_STRONGHOLD_COEFFICIENT - distance;
                }
            }
            totalScore += creatureTotalScore;

            // The grid's own per-player score is added unweighted.
            int nodeGridScore = Grid.GetNodeGridScoreForPlayer(player);
            totalScore += nodeGridScore;

            int playerResourceScore = player.PlayerStats.resources.Value;
            // Resources count four times, so 3 resources add 12.
            totalScore += playerResourceScore * AI_PLAYERSTATS_RESOURCE_MULTIPLIER;

            int playerDominationScore = player.PlayerStats.domination.Value;
            // Domination counts once, so 5 domination adds 5.
            totalScore += playerDominationScore * AI_PLAYERSTATS_DOMINATION_MULTIPLIER;

            // Each card in hand adds 2, so 4 cards add 8.
            totalScore += player.HandSize * AI_HANDCARD_COUNT_MULTIPLIER;

            // Adds 2 while the hero's ability can still be activated.
            if (Customization.HeroCanActivateAbility(player.HeroCard))
            {
                totalScore += AI_HERO_ABILITY_NOT_USED_SCORE;
            }

			return totalScore;
		}
		#endregion
    }
}
