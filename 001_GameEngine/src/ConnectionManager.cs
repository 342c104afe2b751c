using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using GarbeRio.GenericServer;
using UnityEngine;

/// <summary>
/// The client's connection to the game server, over TCP to the address of the GAME_SERVER_HOST
/// and GAME_SERVER_PORT settings (this machine and port 7777 by default). A message's reply is
/// handed to its callback on the game's own frame, in Update, as Unity would run it; messages the
/// server sends of its own accord go to MessageReplyHandler. A refused or lost connection reaches
/// every waiting callback as ConnectionFailedError.
/// </summary>
public class ConnectionManager : MonoBehaviour
{
	public const string ConnectionFailedError = "Unable to connect to server";

	private static ConnectionManager instance;

	public bool disableConnections;
	public int sessionId;

	private TcpClient client;
	private StreamWriter writer;
	private int nextId = 1;
	private readonly Dictionary<int, Action<ReplyMessage>> waiting = new Dictionary<int, Action<ReplyMessage>>();
	private readonly ConcurrentQueue<Action> received = new ConcurrentQueue<Action>();

	public static ConnectionManager Instance
	{
		get
		{
			if (!instance)
			{
				GameObject go = new GameObject("ConnectionManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<ConnectionManager>();
			}
			return instance;
		}
	}

	private static string Setting(string name, string defaultValue)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? defaultValue : value;
	}

	/// <summary>
	/// Ends the session: the player is logged out and the connection closed.
	/// </summary>
	public static void ResetSession()
	{
		if (instance)
		{
			instance.sessionId = 0;
			instance.Close(null);
		}
		MainSupport.Clear();
	}

	/// <summary>
	/// Sends a message; the callback gets its reply, or an error, on a later frame.
	/// </summary>
	public void Send(ToServerMessage message, Action<ReplyMessage> callback)
	{
		message.sessionId = sessionId;
		int id;
		lock (waiting)
		{
			id = nextId++;
			waiting[id] = callback;
		}
		try
		{
			if (disableConnections)
				throw new IOException("Connections are disabled");
			Connect();
			lock (writer)
				writer.WriteLine(MessageCodec.Encode(id, message));
		}
		catch (Exception e)
		{
			Debug.LogWarning("Connection failed: " + e.Message);
			Close(ConnectionFailedError);
		}
	}

	private void Connect()
	{
		if (client != null)
			return;
		TcpClient connected = new TcpClient();
		connected.Connect(Setting("GAME_SERVER_HOST", "127.0.0.1"), int.Parse(Setting("GAME_SERVER_PORT", "7777")));
		client = connected;
		NetworkStream stream = client.GetStream();
		writer = new StreamWriter(stream) { AutoFlush = true };
		Thread reader = new Thread(() => Read(connected, new StreamReader(stream)));
		reader.IsBackground = true;
		reader.Start();
	}

	private void Read(TcpClient connected, StreamReader reader)
	{
		try
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				int id;
				object message = MessageCodec.Decode(line, out id);
				Action<ReplyMessage> callback = null;
				lock (waiting)
				{
					if (waiting.TryGetValue(id, out callback))
						waiting.Remove(id);
				}
				if (callback != null)
					received.Enqueue(() => callback((ReplyMessage)message));
				else
					received.Enqueue(() => MessageReplyHandler.Handle(message));
			}
		}
		catch (Exception)
		{
			// A closed or broken connection ends the reading; the frame below reports it.
		}
		received.Enqueue(() =>
		{
			if (client == connected)
				Close(ConnectionFailedError);
		});
	}

	/// <summary>
	/// Closes the connection; the waiting callbacks get the error, or nothing when it is null.
	/// </summary>
	private void Close(string error)
	{
		if (client != null)
		{
			client.Close();
			client = null;
		}
		List<Action<ReplyMessage>> callbacks;
		lock (waiting)
		{
			callbacks = new List<Action<ReplyMessage>>(waiting.Values);
			waiting.Clear();
		}
		if (error == null)
			return;
		foreach (Action<ReplyMessage> callback in callbacks)
			received.Enqueue(() => callback(new ReplyMessage { error = error }));
	}

	private void Update()
	{
		Action action;
		while (received.TryDequeue(out action))
			action();
	}
}
