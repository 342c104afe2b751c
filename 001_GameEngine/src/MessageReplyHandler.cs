using System;
using GarbeRio.Extraordinaries.Server;
using MessagesAdditional;
using MessagesInGame;

/// <summary>
/// Hands on what the server sends of its own accord: the opponent's moves, a broken match, and
/// the news of friends, chat and challenges.
/// </summary>
public static class MessageReplyHandler
{
	public static event Action DesyncronizedEvent;
	public static event Action OpponentLeftEvent;
	public static event Action<PlayerMoveMessage> OpponentMoveEvent;
	public static event Action FriendsChangedEvent;
	public static event Action<ChatMessageData> ChatEvent;
	public static event Action<FriendMatchData> ChallengeEvent;
	public static event Action<int> ChallengeCancelledEvent;

	/// <summary>
	/// The order of the local player's and the opponent's decks in an online match, as the
	/// server dealt them.
	/// </summary>
	public static int[] PlayerDeck;
	public static int[] OpponentDeck;

	public static void Handle(object message)
	{
		if (message is OpponentMoveNotification)
			Raise(OpponentMoveEvent, ((OpponentMoveNotification)message).move);
		else if (message is DesyncronizedNotification)
			Raise(DesyncronizedEvent);
		else if (message is OpponentLeftNotification)
			Raise(OpponentLeftEvent);
		else if (message is FriendsChangedNotification)
			Raise(FriendsChangedEvent);
		else if (message is ChatNotification)
			Raise(ChatEvent, ((ChatNotification)message).message);
		else if (message is ChallengeNotification)
			Raise(ChallengeEvent, ((ChallengeNotification)message).match);
		else if (message is ChallengeCancelledNotification)
			Raise(ChallengeCancelledEvent, ((ChallengeCancelledNotification)message).senderId);
	}

	private static void Raise(Action handler)
	{
		if (handler != null)
			handler();
	}

	private static void Raise<T>(Action<T> handler, T value)
	{
		if (handler != null)
			handler(value);
	}
}
