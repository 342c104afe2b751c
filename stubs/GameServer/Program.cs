// The game server stand-in: listens on 127.0.0.1 at the port of the GAME_SERVER_PORT setting
// (7777 by default) until it is stopped.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string setting = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int port = string.IsNullOrEmpty(setting) ? 7777 : int.Parse(setting);
			Server server = new Server();
			server.Start(port);
			Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
