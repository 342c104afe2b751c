// Unity stand-in: random numbers.
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		/// <summary>
		/// The upper bound is left out for ints and kept in for floats, as in Unity.
		/// </summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}

		public static float value { get { return (float)random.NextDouble(); } }
	}
}
