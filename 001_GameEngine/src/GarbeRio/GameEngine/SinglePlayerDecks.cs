using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// The decks of the single-player opponents and of the tutorial games.
	/// </summary>
	public static class SinglePlayerDecks
	{
		public static List<Deck.CardInfo> GetSingleplayerAIDeck(int heroClass, int starRating)
		{
			return new List<Deck.CardInfo>();
		}
	}
}
