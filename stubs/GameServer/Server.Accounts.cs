// The game server stand-in: accounts and sessions.
using System;
using System.Text.RegularExpressions;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GenericServer;
using Messages;

namespace GameServer
{
	public partial class Server
	{
		private const int RetentionAwardInfluence = 10;

		private static bool IsEmail(string account)
		{
			return account != null && Regex.IsMatch(account, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
		}

		/// <summary>
		/// Null when the name can be taken by the account, else the reason it cannot.
		/// </summary>
		private string UserNameError(string username, Account owner)
		{
			if (username.Length < 3)
				return "Username too short!";
			if (username.Length > 15)
				return "Username too long!";
			if (!Regex.IsMatch(username, @"^\w+$"))
				return "Invalid characters";
			Account holder = accounts.Find(a => string.Equals(a.username, username, StringComparison.OrdinalIgnoreCase));
			return holder != null && holder != owner ? "Username already in use!" : null;
		}

		private string EmailError(string email, Account owner)
		{
			if (!IsEmail(email))
				return "Invalid email address";
			Account holder = accounts.Find(a => a.email != null && string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase));
			return holder != null && holder != owner ? "Email address is already in use!" : null;
		}

		private LogInReply StartSession(Connection connection, Account account)
		{
			int sessionId;
			do
				sessionId = random.Next(1, int.MaxValue);
			while (sessions.ContainsKey(sessionId));
			Connection previous = ConnectionOf(account);
			if (previous != null)
				sessions.Remove(previous.sessionId);
			connection.account = account;
			connection.sessionId = sessionId;
			sessions[sessionId] = connection;
			FriendsChanged(account);
			return new LogInReply { sessionId = sessionId };
		}

		private ReplyMessage Handle(Connection connection, LogInMessage message)
		{
			Account account = AccountByName(message.account);
			if (account == null)
				return new LogInReply { error = "Account not found" };
			if (account.password != message.password)
				return new LogInReply { error = "The username exists, but the password is incorrect." };
			return StartSession(connection, account);
		}

		private ReplyMessage Handle(Connection connection, LogInFacebookMessage message)
		{
			Account account = accounts.Find(a => a.facebookId != null && a.facebookId == message.facebookId);
			if (account == null)
				return new LogInReply { error = "Account not found" };
			return StartSession(connection, account);
		}

		private RegisterReply Register(string name, string password, string facebookId, int platform)
		{
			Account account = new Account { id = accounts.Count + 1, password = password, facebookId = facebookId, platform = platform };
			if (IsEmail(name))
			{
				string error = EmailError(name, null);
				if (error != null)
					return new RegisterReply { error = error };
				account.email = name;
				account.username = "player" + account.id;
			}
			else
			{
				string error = UserNameError(name ?? string.Empty, null);
				if (error != null)
					return new RegisterReply { error = error };
				account.username = name;
			}
			if (facebookId != null && accounts.Exists(a => a.facebookId == facebookId))
				return new RegisterReply { error = "Facebook id is already in use!" };
			accounts.Add(account);
			return new RegisterReply { account = name };
		}

		private ReplyMessage Handle(Connection connection, RegisterMessage message)
		{
			if (string.IsNullOrEmpty(message.password))
				return new RegisterReply { error = "Password missing" };
			return Register(message.account, message.password, null, message.platform);
		}

		private ReplyMessage Handle(Connection connection, RegisterFacebookMessage message)
		{
			return Register(message.account, null, message.facebookId, message.platform);
		}

		/// <summary>
		/// The register form: the player chooses a name, e-mail address and password for the
		/// account in use.
		/// </summary>
		private ReplyMessage Handle(Connection connection, SetPasswordMessage message)
		{
			Account account = connection.account;
			string error = UserNameError(message.account ?? string.Empty, account)
				?? (string.IsNullOrEmpty(message.email) ? null : EmailError(message.email, account));
			if (error == null && string.IsNullOrEmpty(message.password))
				error = "Password missing";
			if (error == null && message.facebookId != null && accounts.Exists(a => a != account && a.facebookId == message.facebookId))
				error = "Facebook id is already in use!";
			if (error != null)
				return new ReplyMessage { error = error };
			account.username = message.account;
			if (!string.IsNullOrEmpty(message.email))
				account.email = message.email;
			account.password = message.password;
			if (message.facebookId != null)
				account.facebookId = message.facebookId;
			account.passwordSetByUser = true;
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, SetUserNameMessage message)
		{
			Account account = connection.account;
			string error = (message.username == null ? null : UserNameError(message.username, account))
				?? (string.IsNullOrEmpty(message.email) ? null : EmailError(message.email, account));
			if (error != null)
				return new ReplyMessage { error = error };
			if (message.username != null)
				account.username = message.username;
			if (message.email != null)
				account.email = message.email.Length == 0 ? null : message.email;
			FriendsChanged(account);
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, SetFacebookIdMessage message)
		{
			Account account = connection.account;
			if (!account.passwordSetByUser && account.password == null)
				return new ReplyMessage { error = "User has not set password" };
			if (accounts.Exists(a => a != account && a.facebookId == message.facebookId))
				return new ReplyMessage { error = "Facebook id is already in use!" };
			account.facebookId = message.facebookId;
			if (string.IsNullOrEmpty(account.email) && IsEmail(message.email))
				account.email = message.email;
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, RemoveFacebookIdMessage message)
		{
			connection.account.facebookId = null;
			return new ReplyMessage();
		}

		/// <summary>
		/// The account's age in days; asking it on a day the player has not yet come back pays
		/// the retention award.
		/// </summary>
		private ReplyMessage Handle(Connection connection, GetAccountCreatedMessage message)
		{
			Account account = connection.account;
			if (account.lastRetentionAward < DateTime.UtcNow.Date)
			{
				account.lastRetentionAward = DateTime.UtcNow.Date;
				account.influence += RetentionAwardInfluence;
			}
			return new GetAccountCreatedReply { creationDate = (int)(DateTime.UtcNow - account.created).TotalDays };
		}

	}
}
