// The game server stand-in: a plain TCP server on 127.0.0.1. Each line from a client is a
// message in the wire form of MessageCodec; the server does what the message asks to its
// accounts, collections, shop, quests, friends and matches, all kept in memory, and answers with
// the reply under the message's number. Messages it sends of its own accord carry number 0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GarbeRio.GameEngine;
using GarbeRio.GenericServer;
using UnityEngine;

namespace GameServer
{
	public partial class Server
	{
		public class Connection
		{
			public TcpClient client;
			public StreamWriter writer;
			public Account account;
			public int sessionId;
			/// <summary>
			/// The number of the message being handled; a handler that answers later keeps it.
			/// </summary>
			public int replyId;

			public void Send(int id, object message)
			{
				try
				{
					lock (writer)
						writer.WriteLine(MessageCodec.Encode(id, message));
				}
				catch (Exception)
				{
					// A closed connection takes no more messages.
				}
			}
		}

		private static readonly Dictionary<Type, MethodInfo> handlers = new Dictionary<Type, MethodInfo>();
		private static readonly HashSet<Type> withoutSession = new HashSet<Type>
		{
			typeof(Messages.LogInMessage), typeof(Messages.LogInFacebookMessage),
			typeof(Messages.RegisterMessage), typeof(Messages.RegisterFacebookMessage)
		};

		private readonly object state = new object();
		private readonly List<Account> accounts = new List<Account>();
		private readonly Dictionary<int, Connection> sessions = new Dictionary<int, Connection>();
		private readonly System.Random random = new System.Random();
		private TcpListener listener;

		public int Port { get; private set; }

		static Server()
		{
			foreach (MethodInfo method in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				if (method.Name == "Handle")
					handlers[method.GetParameters()[1].ParameterType] = method;
			}
		}

		public Server()
		{
			CardManager.Initialize((Resources.Load("CardDatabase") as TextAsset).text, null);
		}

		/// <summary>
		/// Listens on 127.0.0.1 at the port, or at a free one for port 0.
		/// </summary>
		public void Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Thread accepting = new Thread(Accept) { IsBackground = true };
			accepting.Start();
		}

		public void Stop()
		{
			listener.Stop();
			lock (state)
			{
				foreach (Connection connection in new List<Connection>(sessions.Values))
					connection.client.Close();
			}
		}

		private void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					Connection connection = new Connection { client = client, writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
					Thread reading = new Thread(() => Read(connection)) { IsBackground = true };
					reading.Start();
				}
			}
			catch (Exception)
			{
				// The listener was stopped.
			}
		}

		private void Read(Connection connection)
		{
			try
			{
				StreamReader reader = new StreamReader(connection.client.GetStream());
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					int id;
					object message = MessageCodec.Decode(line, out id);
					ReplyMessage reply;
					lock (state)
					{
						connection.replyId = id;
						reply = Dispatch(connection, (ToServerMessage)message);
					}
					// A handler that answers later returns no reply now.
					if (reply != null)
						connection.Send(id, reply);
				}
			}
			catch (Exception)
			{
				// A broken connection ends its reading.
			}
			lock (state)
				Disconnected(connection);
		}

		private ReplyMessage Dispatch(Connection connection, ToServerMessage message)
		{
			MethodInfo handler;
			if (!handlers.TryGetValue(message.GetType(), out handler))
				return new ReplyMessage { error = "Unknown message " + message.GetType().Name };
			Connection session;
			if (sessions.TryGetValue(message.sessionId, out session) || !withoutSession.Contains(message.GetType()))
			{
				if (session == null || session.account == null)
					return new ReplyMessage { error = "Not logged in" };
				// A client that reconnected goes on with its session on the new connection.
				if (session != connection)
				{
					connection.account = session.account;
					connection.sessionId = session.sessionId;
					sessions[message.sessionId] = connection;
				}
			}
			try
			{
				return (ReplyMessage)handler.Invoke(this, new object[] { connection, message });
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
				return new ReplyMessage { error = e.InnerException.Message };
			}
		}

		private void Disconnected(Connection connection)
		{
			if (connection.sessionId != 0 && sessions.ContainsKey(connection.sessionId) && sessions[connection.sessionId] == connection)
			{
				sessions.Remove(connection.sessionId);
				LeftMatch(connection);
				FriendsChanged(connection.account);
			}
		}

		private Connection ConnectionOf(Account account)
		{
			foreach (Connection connection in sessions.Values)
			{
				if (connection.account == account)
					return connection;
			}
			return null;
		}

		private Account AccountById(int id)
		{
			return accounts.Find(a => a.id == id);
		}

		private Account AccountByName(string name)
		{
			return accounts.Find(a => string.Equals(a.username, name, StringComparison.OrdinalIgnoreCase)
				|| (a.email != null && string.Equals(a.email, name, StringComparison.OrdinalIgnoreCase)));
		}
	}
}
