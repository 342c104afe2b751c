using System;
using GameServer;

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
}
