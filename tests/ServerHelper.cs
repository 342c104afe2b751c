using System;
using GameServer;
using Xunit;

/// <summary>
/// The game server stand-in on a free port of this machine, where the client's setting points.
/// </summary>
public static class ServerHelper
{
	public static Server Start()
	{
		Server server = new Server();
		server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		return server;
	}

	/// <summary>
	/// A reply of the server, waited for on the game's frames.
	/// </summary>
	public static T Reply<T>(Action<Action<T>> send)
	{
		T result = default(T);
		bool received = false;
		send(value => { result = value; received = true; });
		for (int i = 0; i < 20 && !received; i++)
			Host.GameHost.Run(0.2f);
		Assert.True(received);
		return result;
	}
}
