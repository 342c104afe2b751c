/*
 * End-to-end tests that drive the game client through its UI command host, next to a SecondClient
 * for a second player, against a server started for each test. LogIn and QuickChallenge take a new
 * account through login and the menus with command strings and expected states. The tests then
 * wait on UI objects or on lines in the second client's log. One test covers request, accept,
 * chat, profile, a challenge match and a forfeit. The other checks that a quick challenge with no
 * opponent turns into an AI match that is recorded as a ranked loss.
 */
using System;
using System.Linq;
using System.Reflection;
using GameServer;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;
using Xunit;

public class FriendsTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	/// <summary>
	/// A new player of the second client, logged in and on the main menu.
	/// </summary>
	public static void LogIn(SecondClient client, string name)
	{
		// Logging in with an unknown name offers to create the account; confirming the popup
		// creates it and opens the tutorial, which is then exited to reach the main menu.
		client.Do("Default", "TutorialExit", "Back", "send _textFieldAccount Type " + name, "send _textFieldPassword Type secret1", "send LoginMenu Login");
		client.WaitFor("State: LoginScreen");
		client.WaitFor("create a new account");
		client.Do("send SimplePopup Yes");
		client.WaitFor("State: Tutorial");
		client.Do("TutorialExit");
		client.WaitFor("State: MainMenu");
	}

	/// <summary>
	/// A new player of this client, from the start to the match screen of a quick challenge.
	/// </summary>
	public static void QuickChallenge(string name)
	{
		// Each Expect sends its command and checks the state it leads to; the last one starts the
		// match with the first deck.
		AccountHelper.ToLoginScreen();
		AccountHelper.LogIn(name, "secret1", true);
		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		HostHelper.Expect(STATES.PlayMenu, "PlayMenuScreen");
		HostHelper.Expect(STATES.DeckSelection, "QuickChallenge");
		HostHelper.Expect(STATES.MainGame, "send DeckSelection Choose 0");
	}

	private static void WaitUntil(Func<bool> condition, string what)
	{
		// Polls up to 60 times with half a second of host time between checks, so a condition gets
		// about 30 seconds; the final assert shows the description if the condition never held.
		for (int i = 0; i < 60 && !condition(); i++)
			Host.GameHost.Run(0.5f);
		Assert.True(condition(), what);
	}

	private static FriendsListItem Item(string name)
	{
		// Returns null while no friends-list row shows that name, which the WaitUntil conditions
		// rely on.
		return UnityEngine.Object.FindObjectsOfType<FriendsListItem>().FirstOrDefault(i => i.playerName == name);
	}

	[Fact]
	public void TwoPlayersBecomeFriendsChatSeeAProfileAndPlayAFriendMatch()
	{
		AccountHelper.ToLoginScreen();
		AccountHelper.LogIn("ann", "secret1", true);
		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		using (SecondClient ben = new SecondClient())
		{
			LogIn(ben, "ben");

			HostHelper.Do("send _addFriendTextField Type ben");
			HostHelper.Do("send FriendsOverlay AddFriend", 1f);
			// Only ben, who is asked, gets the accept and decline buttons.
			WaitUntil(() => Item("ben") != null, "ann sees her request to ben");
			// The row's pending container is private, so reflection reads it to check that it is
			// inactive on the requester's side.
			GameObject pending = (GameObject)typeof(FriendsListItem).GetField("pendingContainer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Item("ben"));
			Assert.False(pending.activeSelf);
			ben.WaitFor("Friend: ann Pending online");
			ben.Do("send _friendListItem(Clone) PendingAccept");
			ben.WaitFor("PendingFriendReply");
			ben.WaitFor("Friend: ann Accepted online");
			// The requester's row must show both the accepted status and the friend being online
			// before chat is tried.
			WaitUntil(() => Item("ben") != null && Item("ben").FriendInfo.status == FriendRequestStatus.Accepted && Item("ben").FriendInfo.online, "ann sees ben online");

			HostHelper.Do("send FriendsOverlay Show");
			HostHelper.Do("send _chatButton Press");
			HostHelper.Do("send _chatTextField Type hello ben");
			HostHelper.Do("send FriendsOverlay ChatSendMessage", 1f);
			ben.WaitFor("New message from ann");
			ben.Do("send _chatButton Press");
			ben.WaitFor("Chat: ann: hello ben");
			ben.Do("send _chatTextField Type hi ann", "send FriendsOverlay ChatSendMessage");
			// Two chat rows, the sent message and the reply, show that the answer arrived.
			WaitUntil(() => UnityEngine.Object.FindObjectsOfType<ChatListItem>().Length == 2, "ann reads ben's answer");

			Item("ben").SendMessage("Profile");
			WaitUntil(() => ProfileCard.Instance.text != null && ProfileCard.Instance.text.StartsWith("ben level 1"), "ben's profile");

			// ann challenges ben with her first deck; ben takes the challenge with his.
			HostHelper.Expect(STATES.DeckSelection, "send _challengeButton Press");
			HostHelper.Expect(STATES.MainGame, "send DeckSelection Choose 0");
			ben.WaitFor("Challenge from ann");
			ben.Do("send _acceptButton Press");
			ben.WaitFor("State: DeckSelection");
			ben.Do("send DeckSelection Choose 0");
			ben.WaitFor("Starting as player: P2");
			// Game.Instance is the host's match, and its type shows it was set up as a friend
			// match rather than a quick one.
			Game game = Game.Instance;
			WaitUntil(() => game.TurnNumber == 1, "the match starts");
			Assert.Equal(Game.GameType.FRIEND_MATCH, game.Type);
			Host.GameHost.Run(2f);

			// Each side's turn ends on the other; ann deploys a unit as soon as her hand allows.
			bool deployed = false;
			// Each round ends both sides' turns and waits until the host's turn number has grown
			// by two, so both clients are in step before the next deploy attempt.
			for (int round = 0; round < 3 && !deployed; round++)
			{
				int turn = game.TurnNumber;
				deployed = TutorialTests.Deploy(game);
				HostHelper.Do("send MainGameUIController EndTurn");
				if (deployed)
					ben.WaitFor("The enemy has deployed");
				ben.WaitFor("Sound: TurnStart");
				ben.WaitFor("Sound: TurnStart");
				ben.Do("send MainGameUIController EndTurn");
				WaitUntil(() => game.TurnNumber == turn + 2, "ben's turn ends on ann's side");
				Host.GameHost.Run(2f);
			}
			Assert.True(deployed);
			// The forfeit needs the confirmation popup, and then both sides' result screens are
			// checked.
			ben.Do("send MainGameUIController Forfeit", "send SimplePopup Yes");
			WaitUntil(() => game.IsGameOver, "ben's forfeit reaches ann");
			Host.GameHost.Run(3f);
			Assert.StartsWith("NICELY PLAYED... YOU WIN! - OPPONENT FORFEITED", UnityEngine.Object.FindObjectOfType<ResultScreen>().text);
			ben.WaitFor("SORRY, YOU LOST");
			// No engine exception may have been collected during the whole match.
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void AQuickChallengeWithNoSecondPlayerBecomesAMatchAgainstTheAI()
	{
		QuickChallenge("cal");
		// Right after the challenge the game is REMOTE while it waits for an opponent. After the
		// AI wait time plus a margin it becomes a local AI game against an AIOpponent, still on
		// the match screen.
		Assert.Equal(Game.GameType.REMOTE, Game.Instance.Type);
		Host.GameHost.Run(GameConstants.AI_MATCH_WAIT_TIME + 3f);
		Assert.Equal(STATES.MainGame, StateMachine.currentState);
		Assert.Equal(Game.GameType.LOCAL_AI, Game.Instance.Type);
		Assert.IsType<AIOpponent>(Game.Instance.OpposingPlayer);

		MatchScreenTests.PlayTurn();
		HostHelper.Do("send MainGameUIController Forfeit");
		HostHelper.Do("send SimplePopup Yes", 3f);
		Assert.Equal(MainGameUIController.UI_MODE.GAME_OVER, MainGameUIController.Instance.UIMode);
		// Giving up the AI match still counts on the server as one ranked match and one loss.
		GameServer.Account account = ShopTests.AccountOf(server, "cal");
		Assert.Equal(1, account.rankedMatches);
		Assert.Equal(1, account.losses);
		Assert.Empty(Engine.Exceptions);
	}
}
