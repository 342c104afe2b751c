// The start of the program: the game runs in frames at their own pace while commands come in
// on standard input, at most one every half second so that what a command starts can happen;
// at the end of the input it runs a little longer, then ends.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Host
{
	public static class Program
	{
		private const float SecondsAfterInput = 2f;
		private const int FramesPerCommand = 10;

		public static void Main(string[] args)
		{
			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
					lines.Add(line);
				lines.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Start();

			GameHost.Start();
			float endAt = float.MaxValue;
			UnityEngine.Application.Quitting += () => endAt = UnityEngine.Time.time;
			int nextCommandFrame = FramesPerCommand;
			while (UnityEngine.Time.time < endAt)
			{
				string line;
				if (UnityEngine.Time.frameCount < nextCommandFrame)
				{
				}
				else if (lines.TryTake(out line))
				{
					if (line.Trim() == "quit")
						break;
					nextCommandFrame = UnityEngine.Time.frameCount + FramesPerCommand;
					Console.WriteLine("> " + line);
					try
					{
						GameHost.Command(line);
					}
					catch (Exception e)
					{
						Console.WriteLine(e.GetType().Name + ": " + e.Message);
					}
				}
				else if (lines.IsCompleted && endAt == float.MaxValue)
					endAt = UnityEngine.Time.time + SecondsAfterInput;
				UnityEngine.Engine.Frame(GameHost.FrameTime);
				Thread.Sleep((int)(GameHost.FrameTime * 1000));
			}
		}
	}
}
