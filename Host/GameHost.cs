// The start: what Unity does around the game's scripts and no more. It makes the boot object
// with the StateMachine, loads each level's objects when the code loads a level, runs frames on
// the Unity stand-in's clock, and takes commands: an SM_EVENTS name is triggered on the state
// machine, "send OBJECT METHOD [ARG]" sends a message to a named object as a button wired in a
// scene would.
using System;
using UnityEngine;

namespace Host
{
	public static class GameHost
	{
		public const float FrameTime = 0.05f;

		/// <summary>
		/// A new start: every object of an earlier run goes, and the boot object wakes.
		/// </summary>
		public static void Start()
		{
			Engine.Reset();
			Engine.LevelLoader = SceneLoader.Load;
			Engine.PrefabContents = SceneLoader.PrefabContents;
			Engine.Load(() => new GameObject("StateMachine", typeof(StateMachine)));
		}

		/// <summary>
		/// Runs frames until the clock has gone on by the given time, at ten times the speed of
		/// real time, so that what comes from outside (the server's replies) has time to arrive.
		/// </summary>
		public static void Run(float seconds)
		{
			float until = Time.time + seconds;
			while (Time.time < until - 0.0001f)
			{
				Engine.Frame(FrameTime);
				System.Threading.Thread.Sleep((int)(FrameTime * 100));
			}
		}

		public static void Command(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			SM_EVENTS smEvent;
			if (words[0] == "send" && words.Length >= 3)
			{
				GameObject target = GameObject.Find(words[1]);
				if (words.Length == 4)
					target.SendMessage(words[2], words[3]);
				else
					target.SendMessage(words[2]);
			}
			else if (words.Length == 1 && Enum.TryParse(words[0], out smEvent))
				StateMachine.Trigger(smEvent);
			else
				Console.WriteLine("Unknown command: " + line + " (an SM_EVENTS name, or send OBJECT METHOD [ARG])");
		}
	}
}
