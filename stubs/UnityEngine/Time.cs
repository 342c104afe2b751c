// Unity stand-in: the clock, which only the stand-in's frames move on.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		public static float realtimeSinceStartup { get { return time; } }
		public static float timeSinceLevelLoad { get { return time; } }

		internal static void Advance(float seconds)
		{
			deltaTime = seconds;
			time += seconds;
			frameCount++;
		}
	}
}
