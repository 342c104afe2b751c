// Unity stand-in: Debug writes what the game logs to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// The stand-in is a release build.
		/// </summary>
		public static bool isDebugBuild
		{
			get { return false; }
		}

		public static void Break()
		{
		}

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}
}
