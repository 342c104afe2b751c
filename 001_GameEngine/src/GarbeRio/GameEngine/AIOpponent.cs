using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// The computer opponent. Each MakeMove tries every play the AI can make on a lookahead copy
	/// of the game, rates each copy with the game's own rating and makes the best play on the
	/// real game; its turn is over once no play improves its position.
	/// </summary>
	public class AIOpponent : Player
	{
		/// <summary>
		/// The most plays the AI makes in one turn.
		/// </summary>
		private const int MAX_MOVES_PER_TURN = 30;

		private enum MoveType { DEPLOY, MOVE, ABILITY }

		/// <summary>
		/// A play named by card IDs and node coordinates, so it can be made on the real game and
		/// on any copy of it.
		/// </summary>
		private class Move
		{
			public MoveType type;
			public int cardID;
			public int targetCardID = -1;
			public int x = -1, y = -1;
		}

		/// <summary>
		/// A copy of a game for the lookahead, built with the AI copy constructors of the grid,
		/// the nodes, the players and their cards.
		/// </summary>
		private class LookaheadGame : Game
		{
			public LookaheadGame(Game real) : base()
			{
				AI_COPY = true;
				type = real.Type;
				turnNumber = real.TurnNumber;
				playerWithTurn = real.PlayerIDWithTurn;
				localPlayerID = real.LocalPlayerID;
				gameOver = real.IsGameOver;
				boardLayout = real.BoardLayout;
				randomSeed = real.RandomSeed;
				randomizer = new Random(randomSeed);

				playController = new PlayController(true);
				playController.game = this;
				grid = new NodeGrid(real.Grid, true);
				grid.CopyGridNodesFrom(real.Grid, this);
				for (int i = 0; i < players.Length; i++)
				{
					players[i] = new Player(real.Players[i], this, playController, true);
				}
				if (real.PreviousUnitDeployed != null)
				{
					previousUnitDeployed = grid.GetCardWithID(real.PreviousUnitDeployed.CardID) as Creature;
				}
			}
		}

		private int level = 1;
		private int movesThisTurn;
		private Random random = new Random();

		public AIOpponent(PLAYER_ID id, Game aGame, PlayController aPlayController) : base(id, aGame, aPlayController)
		{
		}

		/// <summary>
		/// The AI of the current game, or null when the current game has none.
		/// </summary>
		public static AIOpponent Instance
		{
			get
			{
				if (Game.Instance == null)
					return null;

				foreach (Player player in Game.Instance.Players)
				{
					if (player is AIOpponent)
						return player as AIOpponent;
				}
				return null;
			}
		}

		/// <summary>
		/// Below level 10 the AI sometimes takes a lesser play than its best one, unless the best
		/// one wins the game: at level 1 nine times in ten, at level 9 one time in ten.
		/// </summary>
		public void SetLevel(int level)
		{
			this.level = level;
		}

		public void BeginTurn()
		{
			movesThisTurn = 0;
		}

		public bool IsAIMoveReady()
		{
			return !game.IsGameOver && game.PlayerIDWithTurn == playerID;
		}

		/// <summary>
		/// Makes one play; returns true when the AI's turn is over.
		/// </summary>
		public bool MakeMove()
		{
			if (!IsAIMoveReady() || movesThisTurn >= MAX_MOVES_PER_TURN)
				return true;

			int baseline = Rate(null);
			List<KeyValuePair<int, Move>> better = new List<KeyValuePair<int, Move>>();
			foreach (Move move in PossibleMoves())
			{
				int rating = Rate(move);
				if (rating > baseline)
					better.Add(new KeyValuePair<int, Move>(rating, move));
			}
			better.Sort((a, b) => b.Key.CompareTo(a.Key));

			if (better.Count > 1 && better[0].Key != int.MaxValue && random.Next(10) < 10 - level)
			{
				// A lesser play goes first; the others stay behind it in case it is refused.
				int pick = random.Next(1, better.Count);
				KeyValuePair<int, Move> lesser = better[pick];
				better.RemoveAt(pick);
				better.Insert(0, lesser);
			}

			foreach (KeyValuePair<int, Move> candidate in better)
			{
				if (Apply(game, candidate.Value, false))
				{
					movesThisTurn++;
					return game.IsGameOver;
				}
			}
			return true;
		}

		/// <summary>
		/// The rating of the game after the play, made on a lookahead copy: the AI's rating less
		/// its opponent's, or the most or least there is when the play ends the game.
		/// </summary>
		private int Rate(Move move)
		{
			using (AIExtensions.Lookahead())
			{
				Game copy = new LookaheadGame(game);
				if (move != null && !Apply(copy, move, true))
					return int.MinValue;

				if (copy.IsGameOver)
					return HasWon(copy) ? int.MaxValue : int.MinValue;

				// A unit on an enemy stronghold that it has not conquered wins nothing, so the
				// rating leaves it out rather than count the game as won.
				foreach (Player player in copy.Players)
				{
					if (player.Stronghold.Card != null && player.Stronghold.Card.Owner != player.PlayerID)
						player.Stronghold.Card = null;
				}
				return copy.SumRatingForPlayer(playerID) - copy.SumRatingForPlayer(Game.OpponentOfPlayerID(playerID));
			}
		}

		/// <summary>
		/// Whether the AI won a finished game: by holding its opponent's stronghold or by
		/// domination.
		/// </summary>
		private bool HasWon(Game g)
		{
			Node theirStronghold = g.PlayerWithID(Game.OpponentOfPlayerID(playerID)).Stronghold;
			return Customization.NodeOwner(theirStronghold) == (Node.NodeOwner)playerID
				|| g.PlayerWithID(playerID).PlayerStats.domination >= GameConstants.DOMINATION_POINTS_TO_WIN;
		}

		private List<Move> PossibleMoves()
		{
			List<Move> moves = new List<Move>();
			List<Node> nodes = game.Grid.GetAllNodes();

			foreach (Card card in HandCards.cards)
			{
				if (!Customization.CanHandCardBePlayed(game, card, playerID))
					continue;

				if (card is Creature)
				{
					foreach (Node node in nodes)
					{
						if (Customization.CanDeployToNode(playerID, card as Creature, node, true))
							moves.Add(NodeMove(MoveType.DEPLOY, card, node));
					}
				}
				else
				{
					AddAbilityMoves(moves, card, nodes);
				}
			}

			foreach (Creature creature in game.Grid.GetCreaturesForPlayer(playerID))
			{
				foreach (Node node in game.Grid.AdjacentNodesTo(creature.HostNode))
				{
					if (Customization.CanEnterNode(creature, node))
						moves.Add(NodeMove(MoveType.MOVE, creature, node));
				}
				if (creature.Ability != null && creature.Ability.trigger == null && Customization.CanActivateAbility(game, playerID, creature))
					AddAbilityMoves(moves, creature, nodes);
			}

			if (Customization.CanActivateAbility(game, playerID, heroCard))
				AddAbilityMoves(moves, heroCard, nodes);

			return moves;
		}

		/// <summary>
		/// The ways to use a card's ability: at once, or on each target it accepts. Abilities that
		/// ask for a sacrifice are left to players.
		/// </summary>
		private void AddAbilityMoves(List<Move> moves, Card card, List<Node> nodes)
		{
			Ability ability = card.Ability;
			if (ability == null || ability.requiresSacrifice)
				return;

			Ability.TargetingType targeting = ability.RequiresTargeting2();
			if (targeting == Ability.TargetingType.None)
			{
				moves.Add(new Move { type = MoveType.ABILITY, cardID = card.CardID });
				return;
			}

			// RequiresTargeting2 counts a friendly node as a creature target, but the abilities
			// and ValidateAbilityTarget take a node for it.
			if (targeting == Ability.TargetingType.Node || ability.targetType == Ability.TARGET.FRIENDLY_NODE)
			{
				foreach (Node node in nodes)
				{
					if (Customization.ValidateAbilityTarget(game, playerID, card, node))
						moves.Add(NodeMove(MoveType.ABILITY, card, node));
				}
			}
			else
			{
				foreach (Creature target in game.Grid.GetAllCreatures())
				{
					if (Customization.ValidateAbilityTarget(game, playerID, card, target))
						moves.Add(new Move { type = MoveType.ABILITY, cardID = card.CardID, targetCardID = target.CardID });
				}
			}
		}

		private Move NodeMove(MoveType type, Card card, Node node)
		{
			Move move = new Move { type = type, cardID = card.CardID };
			game.Grid.GetIndexFromReference(node, out move.x, out move.y);
			return move;
		}

		/// <summary>
		/// Makes the play on the given game. On the real game it goes the way a player's plays go;
		/// on a copy it goes straight to the rules, so that no quest counts it.
		/// </summary>
		private bool Apply(Game g, Move move, bool lookahead)
		{
			Player self = g.PlayerWithID(playerID);
			Card card = self.HandCards.cards.Find(c => c.CardID == move.cardID);
			if (card == null)
				card = g.Grid.GetCardWithID(move.cardID);
			if (card == null && self.HeroCard.CardID == move.cardID)
				card = self.HeroCard;
			if (card == null)
				return false;

			Node node = move.x >= 0 ? g.Grid.GetNode(move.x, move.y) : null;
			PlayController play = g.PlayController;
			bool deployed;

			switch (move.type)
			{
				case MoveType.DEPLOY:
					return lookahead ? play.DeployCreature(playerID, card as Creature, node) : play.PlayCard(playerID, card, node, out deployed);
				case MoveType.MOVE:
					return lookahead ? play.MoveCreature(playerID, card as Creature, node) : play.PlayCard(playerID, card, node, out deployed);
				default:
					if (move.targetCardID >= 0)
						return play.ActivateAbilityWithTargetCreature(playerID, card, g.Grid.GetCardWithID(move.targetCardID) as Creature);
					if (node != null)
						return play.ActivateAbilityWithTargetNode(playerID, card, node);
					return play.ActivateAbility(playerID, card);
			}
		}
	}
}
