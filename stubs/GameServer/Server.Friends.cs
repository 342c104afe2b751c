// The game server stand-in: friends, friend requests, profiles and chat.
using System;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GenericServer;
using MessagesAdditional;

namespace GameServer
{
	public partial class Server
	{
		private class Friendship
		{
			public int senderId;
			public int receiverId;
			public FriendRequestStatus status;

			public bool Joins(int a, int b)
			{
				return (senderId == a && receiverId == b) || (senderId == b && receiverId == a);
			}
		}

		private readonly List<Friendship> friendships = new List<Friendship>();
		private readonly List<ChatMessageData> chat = new List<ChatMessageData>();

		private bool AreFriends(int a, int b)
		{
			return friendships.Exists(f => f.Joins(a, b) && f.status == FriendRequestStatus.Accepted);
		}

		/// <summary>
		/// Tells the friends and requesters of the account, who are online, that its list entry
		/// changed (online, offline, renamed).
		/// </summary>
		private void FriendsChanged(Account account)
		{
			if (account == null)
				return;
			foreach (Friendship friendship in friendships)
			{
				if (friendship.senderId == account.id || friendship.receiverId == account.id)
					Notify(friendship.senderId == account.id ? friendship.receiverId : friendship.senderId, new FriendsChangedNotification());
			}
		}

		private void Notify(int accountId, object message)
		{
			Account account = AccountById(accountId);
			Connection connection = account == null ? null : ConnectionOf(account);
			if (connection != null)
				connection.Send(0, message);
		}

		private ReplyMessage Handle(Connection connection, GetFriendsMessage message)
		{
			List<FriendInformation> friends = new List<FriendInformation>();
			foreach (Friendship friendship in friendships)
			{
				int me = connection.account.id;
				if (friendship.senderId != me && friendship.receiverId != me)
					continue;
				Account other = AccountById(friendship.senderId == me ? friendship.receiverId : friendship.senderId);
				friends.Add(new FriendInformation
				{
					senderId = friendship.senderId,
					receiverId = friendship.receiverId,
					username = other.username,
					online = ConnectionOf(other) != null,
					status = friendship.status
				});
			}
			return new GetFriendsReply { friends = friends };
		}

		/// <summary>
		/// A friend request to the player of that name; it waits for the other player's answer.
		/// </summary>
		private ReplyMessage Handle(Connection connection, AddFriendMessage message)
		{
			Account other = accounts.Find(a => string.Equals(a.username, message.username, StringComparison.OrdinalIgnoreCase));
			if (other == null)
				return new ReplyMessage { error = "No player of that name" };
			if (other == connection.account)
				return new ReplyMessage { error = "You cannot befriend yourself" };
			if (friendships.Exists(f => f.Joins(connection.account.id, other.id)))
				return new ReplyMessage { error = "Already a friend or asked" };
			friendships.Add(new Friendship { senderId = connection.account.id, receiverId = other.id, status = FriendRequestStatus.Pending });
			Notify(other.id, new FriendsChangedNotification());
			return new ReplyMessage();
		}

		/// <summary>
		/// The receiver of a request accepts it, or refuses it, which removes it.
		/// </summary>
		private ReplyMessage Handle(Connection connection, ConfirmFriendRequestsMessage message)
		{
			Friendship request = friendships.Find(f => f.senderId == message.senderId && f.receiverId == message.receiverId);
			if (request == null || request.receiverId != connection.account.id || request.status != FriendRequestStatus.Pending)
				return new ReplyMessage { error = "No such friend request" };
			if ((FriendRequestStatus)message.status == FriendRequestStatus.Accepted)
				request.status = FriendRequestStatus.Accepted;
			else
				friendships.Remove(request);
			Notify(request.senderId, new FriendsChangedNotification());
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, RemoveFriendMessage message)
		{
			if (friendships.RemoveAll(f => f.Joins(connection.account.id, message.friendId)) == 0)
				return new ReplyMessage { error = "Not a friend" };
			Notify(message.friendId, new FriendsChangedNotification());
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, GetProfileInformationMessage message)
		{
			Account account = AccountById(message.userId);
			if (account == null)
				return new GetProfileInformationReply { error = "No such player" };
			return new GetProfileInformationReply
			{
				info = new ProfileInformation
				{
					username = account.username,
					rating = account.rating,
					rank = LeaderboardRank(account),
					wins = account.wins,
					losses = account.losses,
					joinDate = account.created,
					SPexperience = account.experience,
					userId = account.id,
					leaderboardRank = LeaderboardRank(account)
				}
			};
		}

		private ReplyMessage Handle(Connection connection, SendChatMessage message)
		{
			if (!AreFriends(connection.account.id, message.receiverId))
				return new ReplyMessage { error = "Not a friend" };
			ChatMessageData data = new ChatMessageData { senderId = connection.account.id, receiverId = message.receiverId, message = message.message, time = DateTime.UtcNow };
			chat.Add(data);
			Notify(message.receiverId, new ChatNotification { message = data });
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, GetChatMessagesMessage message)
		{
			int me = connection.account.id;
			return new GetChatMessagesReply
			{
				messages = chat.FindAll(m => (m.senderId == me && m.receiverId == message.friendId) || (m.senderId == message.friendId && m.receiverId == me))
			};
		}
	}
}
