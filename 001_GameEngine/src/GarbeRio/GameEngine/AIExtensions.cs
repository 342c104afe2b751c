using System;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// What the AI's lookahead changes in the engine: while the AI plays on copies of the game,
	/// no event may reach the screens, the quests or the real game.
	/// </summary>
	public static class AIExtensions
	{
		private static int lookaheads = 0;

		public static bool OkToFireEvents()
		{
			return lookaheads == 0;
		}

		/// <summary>
		/// Events stay silent until the returned object is disposed; lookaheads may nest.
		/// </summary>
		public static IDisposable Lookahead()
		{
			lookaheads++;
			return new LookaheadScope();
		}

		private class LookaheadScope : IDisposable
		{
			private bool disposed;

			public void Dispose()
			{
				if (disposed)
					return;
				disposed = true;
				lookaheads--;
			}
		}
	}
}
