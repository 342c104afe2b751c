/*
 * Drives the server through its message protocol with WireClient connections, covering friend
 * requests, chat, matchmaking of two players into one match and the relay of moves between them
 * and the game host. Ask sends a message and waits for its reply; Send returns an id whose reply
 * Answer collects later; Listen returns the notifications pushed since the last call. A reply's
 * error is null on success. A server is started for each test and stopped in Dispose.
 */
using System;
using System.Linq;
using GameServer;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GenericServer;
using MessagesAdditional;
using MessagesInGame;
using Xunit;

public class FriendRuleTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	/// <summary>
	/// Requests and chat address players by account id, so the id is read from the server's own
	/// account record.
	/// </summary>
	private int IdOf(string name)
	{
		return ShopTests.AccountOf(server, name).id;
	}

	[Fact]
	public void OnlyTheReceiverAnswersARequestARefusalEndsItAndOnlyFriendsChat()
	{
		using (WireClient dee = new WireClient(server.Port, "dee"))
		using (WireClient eli = new WireClient(server.Port, "eli"))
		{
			// The first three requests are to an unknown name, to oneself and to a valid player,
			// and only the last succeeds. Repeating the valid request while it is pending is
			// refused.
			Assert.NotNull(dee.Ask<ReplyMessage>(new AddFriendMessage { username = "nobody" }).error);
			Assert.NotNull(dee.Ask<ReplyMessage>(new AddFriendMessage { username = "dee" }).error);
			Assert.Null(dee.Ask<ReplyMessage>(new AddFriendMessage { username = "eli" }).error);
			Assert.NotNull(dee.Ask<ReplyMessage>(new AddFriendMessage { username = "eli" }).error);
			Assert.Contains(eli.Listen(), n => n is FriendsChangedNotification);

			// The same accept message is tried first by the sender, who may not answer its own
			// request. Later the receiver tries it after refusing with Ignored, and it fails
			// because the refusal ended the request.
			ConfirmFriendRequestsMessage accept = new ConfirmFriendRequestsMessage { senderId = IdOf("dee"), receiverId = IdOf("eli"), status = (int)FriendRequestStatus.Accepted };
			Assert.NotNull(dee.Ask<ReplyMessage>(accept).error);
			Assert.NotNull(dee.Ask<ReplyMessage>(new SendChatMessage { receiverId = IdOf("eli"), message = "hi" }).error);
			Assert.Null(eli.Ask<ReplyMessage>(new ConfirmFriendRequestsMessage { senderId = IdOf("dee"), receiverId = IdOf("eli"), status = (int)FriendRequestStatus.Ignored }).error);
			Assert.NotNull(eli.Ask<ReplyMessage>(accept).error);
			// Chat is refused while the request is pending and again after it was ignored, since
			// the two players are not friends.
			Assert.NotNull(dee.Ask<ReplyMessage>(new SendChatMessage { receiverId = IdOf("eli"), message = "hi" }).error);

			// A new request after the refusal is allowed. Once it is accepted the pair are
			// friends, so the chat goes through and reaches the receiver as a ChatNotification.
			Assert.Null(dee.Ask<ReplyMessage>(new AddFriendMessage { username = "eli" }).error);
			Assert.Null(eli.Ask<ReplyMessage>(accept).error);
			Assert.Null(dee.Ask<ReplyMessage>(new SendChatMessage { receiverId = IdOf("eli"), message = "hi" }).error);
			Assert.Contains(eli.Listen(), n => n is ChatNotification && ((ChatNotification)n).message.message == "hi");
		}
	}

	[Fact]
	public void TwoPlayersGetOneMatchAndAMoveWaitsUntilTheSecondIsReady()
	{
		using (WireClient fay = new WireClient(server.Port, "fay"))
		using (WireClient gus = new WireClient(server.Port, "gus"))
		using (WireClient hal = new WireClient(server.Port, "hal"))
		{
			// A client that has not joined a match can neither start an AI match nor send a move.
			Assert.NotNull(hal.Ask<StartedAIMatchReply>(new StartedAIMatchMessage()).error);
			Assert.NotNull(hal.Ask<ReplyMessage>(new PlayerMoveMessage { moveType = 2 }).error);

			// The first match request is sent without waiting, because its reply only comes once a
			// second player asks.
			int fayAsked = fay.Send(new InitPlayerMessage { deckId = 0 });
			// A connection's messages are handled in order: once this is answered, fay waits first.
			fay.Ask<ReplyMessage>(new GetFriendsMessage());
			InitPlayerReply gusMatch = gus.Ask<InitPlayerReply>(new InitPlayerMessage { deckId = 0 });
			InitPlayerReply fayMatch = fay.Answer<InitPlayerReply>(fayAsked);
			// The player who asked first becomes player 1. Both sides get the same seed and
			// layout, and each sees the other's deck as its opponent deck.
			Assert.Equal(1, fayMatch.playerID);
			Assert.Equal(2, gusMatch.playerID);
			Assert.Equal(fayMatch.randomSeed, gusMatch.randomSeed);
			Assert.Equal(fayMatch.boardLayout, gusMatch.boardLayout);
			Assert.Equal(fayMatch.deck, gusMatch.opponentDeck);
			Assert.Equal(gusMatch.deck, fayMatch.opponentDeck);

			Assert.Null(fay.Ask<ReplyMessage>(new PlayerMoveMessage { moveType = 2, playerId = 1, checksum = 7 }).error);
			// The second player gets no move notification until it sends StartPollMessage, so the
			// first move reaches it only after polling begins.
			Assert.DoesNotContain(gus.Listen(), n => n is OpponentMoveNotification);
			Assert.Null(gus.Ask<ReplyMessage>(new StartPollMessage()).error);
			Assert.Equal(7, gus.Listen().OfType<OpponentMoveNotification>().Single().move.checksum);
			Assert.Null(gus.Ask<ReplyMessage>(new PlayerMoveMessage { moveType = 2, playerId = 2, checksum = 8 }).error);
			// Once both sides are polling, moves flow both ways and the checksum arrives unchanged
			// in the notification.
			Assert.Equal(8, fay.Listen().OfType<OpponentMoveNotification>().Single().move.checksum);
		}
	}

	[Fact]
	public void AMatchSendsOnlyThePlaysTheRulesTookAndAPlayThatEndsOtherwiseThereEndsTheMatch()
	{
		// The host client enters a quick challenge first, so the wire client that joins second
		// becomes player 2 and the host's engine plays the other side.
		FriendsTests.QuickChallenge("ivy");
		using (WireClient jon = new WireClient(server.Port, "jon"))
		{
			int asked = jon.Send(new InitPlayerMessage { deckId = 0 });
			Host.GameHost.Run(2f);
			Assert.Equal(2, jon.Answer<InitPlayerReply>(asked).playerID);
			jon.Ask<ReplyMessage>(new StartPollMessage());
			GarbeRio.GameEngine.Game game = GarbeRio.GameEngine.Game.Instance;
			Assert.Equal(1, game.TurnNumber);

			// The engine refuses EndTurn for the opposing player. Only the host's own end-turn
			// button ends the turn, and that is relayed to the wire client as a move of type 2.
			Assert.False(GarbeRio.GameEngine.PlayController.Instance.EndTurn(game.OpposingPlayer.PlayerID));
			HostHelper.Do("send MainGameUIController EndTurn");
			Assert.Equal(2, jon.Listen().OfType<OpponentMoveNotification>().Single().move.moveType);

			// The wire client's end-turn move advances the host to turn 3, and the game is over
			// afterwards, because the play the rules took there ends differently from what this
			// client reported.
			jon.Ask<ReplyMessage>(new PlayerMoveMessage { moveType = 2, playerId = 2, checksum = 12345 });
			Host.GameHost.Run(1f);
			Assert.Equal(3, game.TurnNumber);
			Assert.True(game.IsGameOver);
		}
	}

	[Fact]
	public void AnOpponentWhoLeavesTheMatchGivesItUp()
	{
		FriendsTests.QuickChallenge("kay");
		WireClient lee = new WireClient(server.Port, "lee");
		lee.Ask<InitPlayerReply>(new InitPlayerMessage { deckId = 0 });
		Host.GameHost.Run(2f);
		GarbeRio.GameEngine.Game game = GarbeRio.GameEngine.Game.Instance;
		Assert.Equal(1, game.TurnNumber);
		// Closing the connection in the middle of a match counts as giving it up, and after a few
		// seconds the host's result screen shows a win by forfeit.
		lee.Dispose();
		Host.GameHost.Run(3f);
		Assert.True(game.IsGameOver);
		Assert.StartsWith("NICELY PLAYED... YOU WIN! - OPPONENT FORFEITED", UnityEngine.Object.FindObjectOfType<ResultScreen>().text);
	}
}
