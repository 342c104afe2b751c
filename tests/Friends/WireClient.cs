using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using GarbeRio.GenericServer;
using Messages;
using Xunit;

/// <summary>
/// A player who speaks to the server on its own connection, a message at a time, for the tests
/// of what the server does between two players.
/// </summary>
public class WireClient : IDisposable
{
	private readonly TcpClient tcp;
	private readonly StreamWriter writer;
	private readonly BlockingCollection<KeyValuePair<int, object>> received = new BlockingCollection<KeyValuePair<int, object>>();
	private int nextId = 1;
	public readonly List<object> Notifications = new List<object>();
	public int Session;

	public WireClient(int port, string name)
	{
		tcp = new TcpClient("127.0.0.1", port);
		writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
		StreamReader reader = new StreamReader(tcp.GetStream());
		new System.Threading.Thread(() =>
		{
			string line;
			int id;
			try
			{
				while ((line = reader.ReadLine()) != null)
				{
					object message = MessageCodec.Decode(line, out id);
					received.Add(new KeyValuePair<int, object>(id, message));
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}) { IsBackground = true }.Start();
		Assert.Null(Ask<RegisterReply>(new RegisterMessage { account = name, password = "secret1" }).error);
		Session = Ask<LogInReply>(new LogInMessage { account = name, password = "secret1" }).sessionId;
		Assert.Null(Ask<ChooseDefaultDeckReply>(new ChooseDefaultDeckMessage { deckId = 62 }).error);
	}

	/// <summary>
	/// Sends the message without waiting for its answer.
	/// </summary>
	public int Send(ToServerMessage message)
	{
		message.sessionId = Session;
		int id = nextId++;
		writer.WriteLine(MessageCodec.Encode(id, message));
		return id;
	}

	public T Ask<T>(ToServerMessage message) where T : ReplyMessage
	{
		return Answer<T>(Send(message));
	}

	/// <summary>
	/// The answer to the message of that number; what the server sends of its own accord meanwhile
	/// is kept.
	/// </summary>
	public T Answer<T>(int id) where T : ReplyMessage
	{
		KeyValuePair<int, object> message;
		while (received.TryTake(out message, 5000))
		{
			if (message.Key == id)
				return (T)message.Value;
			Notifications.Add(message.Value);
		}
		Assert.Fail("No answer from the server");
		return null;
	}

	/// <summary>
	/// What the server sent of its own accord within the time.
	/// </summary>
	public List<object> Listen(int milliseconds = 300)
	{
		KeyValuePair<int, object> message;
		while (received.TryTake(out message, milliseconds))
			Notifications.Add(message.Value);
		return Notifications;
	}

	public void Dispose()
	{
		tcp.Dispose();
	}
}
