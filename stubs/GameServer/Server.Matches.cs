// The game server stand-in: matches between two players. It pairs two players who ask for a
// quick challenge, or the two sides of a friend's challenge, deals each a shuffled deck on one
// board and seed, and relays each move to the other side. A player who gets no opponent may
// start a match against the AI instead, and report its result.
using System;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GarbeRio.GenericServer;
using MessagesAdditional;
using MessagesInGame;

namespace GameServer
{
	public partial class Server
	{
		private const int RatingFactor = 32;

		private class Waiting
		{
			public Connection connection;
			public int replyId;
			public DeckData deck;
		}

		private class FriendGame
		{
			public int code;
			public int senderId;
			public int receiverId;
		}

		private class Match
		{
			public Connection[] players = new Connection[2];
			public bool[] ready = new bool[2];
			public List<PlayerMoveMessage>[] queued = { new List<PlayerMoveMessage>(), new List<PlayerMoveMessage>() };

			public int SideOf(Connection connection)
			{
				return players[0] == connection ? 0 : 1;
			}
		}

		private readonly List<Waiting> quickQueue = new List<Waiting>();
		private readonly Dictionary<int, Waiting> friendWaiting = new Dictionary<int, Waiting>();
		private readonly List<FriendGame> friendGames = new List<FriendGame>();
		private readonly Dictionary<Connection, Match> matches = new Dictionary<Connection, Match>();

		private static double Expected(double rating, double opponentRating)
		{
			return 1.0 / (1.0 + Math.Pow(10.0, (opponentRating - rating) / 400.0));
		}

		private InitPlayerData PlayerData(Account account, DeckData deck, double opponentRating)
		{
			int deckSize = 0;
			foreach (CardCountData count in deck.cards)
				deckSize += count.count;
			double expected = Expected(account.rating, opponentRating);
			return new InitPlayerData
			{
				name = account.username,
				heroClass = deck.heroId,
				deckSize = deckSize,
				level = SPConfig.GetLevelWithXP(account.experience),
				rating = (int)account.rating,
				rank = LeaderboardRank(account),
				ratingChangeIfWon = (int)Math.Round(RatingFactor * (1 - expected)),
				ratingChangeIfLost = (int)Math.Round(RatingFactor * expected)
			};
		}

		private int[] ShuffledDeck(DeckData deck, System.Random order)
		{
			List<int> cards = new List<int>();
			foreach (CardCountData count in deck.cards)
			{
				for (int i = 0; i < count.count; i++)
					cards.Add(count.cardClass);
			}
			for (int i = cards.Count - 1; i > 0; i--)
			{
				int j = order.Next(i + 1);
				int card = cards[i];
				cards[i] = cards[j];
				cards[j] = card;
			}
			return cards.ToArray();
		}

		/// <summary>
		/// Starts the match of two waiting players: the first is P1, who moves first.
		/// </summary>
		private void Pair(Waiting first, Waiting second)
		{
			Match match = new Match();
			match.players[0] = first.connection;
			match.players[1] = second.connection;
			match.ready[0] = true;
			int seed = random.Next();
			string layout = NodeGrid.GetRandomLayout();
			Waiting[] sides = { first, second };
			for (int side = 0; side < 2; side++)
			{
				Waiting me = sides[side], other = sides[1 - side];
				matches[me.connection] = match;
				me.connection.Send(me.replyId, new InitPlayerReply
				{
					playerData = new[] { PlayerData(me.connection.account, me.deck, other.connection.account.rating), PlayerData(other.connection.account, other.deck, me.connection.account.rating) },
					playerID = side == 0 ? (int)Player.PLAYER_ID.P1 : (int)Player.PLAYER_ID.P2,
					randomSeed = seed,
					boardLayout = layout,
					deck = ShuffledDeck(me.deck, new System.Random(seed + side)),
					opponentDeck = ShuffledDeck(other.deck, new System.Random(seed + 1 - side))
				});
			}
		}

		/// <summary>
		/// The player joins a match with the deck of that place in the list: the next quick
		/// challenge, the friend match the player challenged a friend to, or the friend match of
		/// the game code the player was challenged with. The answer comes when the match starts.
		/// </summary>
		private ReplyMessage Handle(Connection connection, InitPlayerMessage message)
		{
			Account account = connection.account;
			if (message.deckId < 0 || message.deckId >= account.decks.Count)
				return new InitPlayerReply { error = "No such deck" };
			LeftMatch(connection);
			Waiting waiting = new Waiting { connection = connection, replyId = connection.replyId, deck = account.decks[message.deckId] };
			if (!message.friendMatch)
			{
				Waiting opponent = quickQueue.Find(w => w.connection != connection);
				if (opponent == null)
				{
					quickQueue.Add(waiting);
					return null;
				}
				quickQueue.Remove(opponent);
				Pair(opponent, waiting);
				return null;
			}
			if (message.gameCode <= 0)
			{
				friendWaiting[account.id] = waiting;
				return null;
			}
			FriendGame game = friendGames.Find(g => g.code == message.gameCode && g.receiverId == account.id);
			if (game == null)
				return new InitPlayerReply { error = "No such friend match" };
			friendGames.Remove(game);
			Waiting challenger;
			if (!friendWaiting.TryGetValue(game.senderId, out challenger))
				return new InitPlayerReply { error = "The challenger has left" };
			friendWaiting.Remove(game.senderId);
			AccountById(game.senderId).friendMatches++;
			account.friendMatches++;
			Pair(challenger, waiting);
			return null;
		}

		/// <summary>
		/// Challenges a friend to the friend match the challenger waits in.
		/// </summary>
		private ReplyMessage Handle(Connection connection, ChallengeFriendMessage message)
		{
			Account account = connection.account;
			Account friend = AccountById(message.friendId);
			if (friend == null || !AreFriends(account.id, friend.id))
				return new ReplyMessage { error = "Not a friend" };
			if (ConnectionOf(friend) == null)
				return new ReplyMessage { error = "The friend is offline" };
			friendGames.RemoveAll(g => g.senderId == account.id);
			FriendGame game = new FriendGame { code = random.Next(1, int.MaxValue), senderId = account.id, receiverId = friend.id };
			friendGames.Add(game);
			Notify(friend.id, new ChallengeNotification
			{
				match = new FriendMatchData
				{
					senderId = account.id,
					receiverId = friend.id,
					senderLevel = SPConfig.GetLevelWithXP(account.experience),
					senderRank = LeaderboardRank(account),
					gameCode = game.code
				}
			});
			return new ReplyMessage();
		}

		/// <summary>
		/// Either side calls a friend match off: the challenge goes, the challenger stops waiting
		/// and the other side hears of it.
		/// </summary>
		private ReplyMessage Handle(Connection connection, CancelFriendGameMessage message)
		{
			int me = connection.account.id;
			friendGames.RemoveAll(g => (g.senderId == me && g.receiverId == message.friendId) || (g.senderId == message.friendId && g.receiverId == me));
			foreach (int challengerId in new[] { me, message.friendId })
			{
				Waiting challenger;
				if (friendWaiting.TryGetValue(challengerId, out challenger))
				{
					friendWaiting.Remove(challengerId);
					challenger.connection.Send(challenger.replyId, new InitPlayerReply { error = "The friend match was called off" });
				}
			}
			Notify(message.friendId, new ChallengeCancelledNotification { senderId = me });
			return new ReplyMessage();
		}

		/// <summary>
		/// The second player is ready for the moves; what the first made meanwhile comes now.
		/// </summary>
		private ReplyMessage Handle(Connection connection, StartPollMessage message)
		{
			Match match;
			if (!matches.TryGetValue(connection, out match))
				return new ReplyMessage { error = "Not in a match" };
			int side = match.SideOf(connection);
			match.ready[side] = true;
			foreach (PlayerMoveMessage move in match.queued[side])
				connection.Send(0, new OpponentMoveNotification { move = move });
			match.queued[side].Clear();
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, PlayerMoveMessage message)
		{
			Match match;
			if (!matches.TryGetValue(connection, out match))
				return new ReplyMessage { error = "Not in a match" };
			int other = 1 - match.SideOf(connection);
			if (match.ready[other])
				match.players[other].Send(0, new OpponentMoveNotification { move = message });
			else
				match.queued[other].Add(message);
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, StillAliveMessage message)
		{
			return matches.ContainsKey(connection) ? new StillAliveReply() : new StillAliveReply { error = "Not in a match" };
		}

		/// <summary>
		/// The player got no opponent in time and plays the AI instead: the player stops waiting,
		/// and gets the AI's side of the match.
		/// </summary>
		private ReplyMessage Handle(Connection connection, StartedAIMatchMessage message)
		{
			Waiting waiting = quickQueue.Find(w => w.connection == connection);
			if (waiting == null)
				return new StartedAIMatchReply { error = "Not waiting for a match" };
			quickQueue.Remove(waiting);
			waiting.connection.Send(waiting.replyId, new InitPlayerReply { error = "Playing against the AI" });
			Account account = connection.account;
			int level = Math.Max(1, SPConfig.GetLevelWithXP(account.experience) + random.Next(-2, 3));
			return new StartedAIMatchReply
			{
				playerData = new InitPlayerData
				{
					name = ((GameConstants.AI_NAMES)random.Next((int)GameConstants.AI_NAMES.NAME_COUNT)).ToString(),
					level = level,
					rating = (int)account.rating + random.Next(-50, 51),
					ratingChangeIfWon = RatingFactor / 2,
					ratingChangeIfLost = RatingFactor / 2
				}
			};
		}

		/// <summary>
		/// The result of a match against the AI counts as a ranked match against an equal player.
		/// </summary>
		private ReplyMessage Handle(Connection connection, FinishedAIMatchMessage message)
		{
			Account account = connection.account;
			account.rankedMatches++;
			if ((WinnerInfo)message.winner == WinnerInfo.Self)
			{
				account.wins++;
				account.rating += RatingFactor / 2;
			}
			else if ((WinnerInfo)message.winner == WinnerInfo.Opponent)
			{
				account.losses++;
				account.rating -= RatingFactor / 2;
			}
			return new ReplyMessage();
		}

		/// <summary>
		/// The player leaves whatever match or queue the player was in; an opponent hears of it.
		/// </summary>
		private void LeftMatch(Connection connection)
		{
			quickQueue.RemoveAll(w => w.connection == connection);
			if (connection.account != null)
				friendWaiting.Remove(connection.account.id);
			Match match;
			if (!matches.TryGetValue(connection, out match))
				return;
			foreach (Connection player in match.players)
				matches.Remove(player);
			Connection other = match.players[1 - match.SideOf(connection)];
			other.Send(0, new OpponentLeftNotification());
		}
	}
}
