using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// The decks of the single-player opponents and of the tutorial games. Lists are pairs of
	/// card class and count, as in CardManager.GetDeck.
	/// </summary>
	public static class SinglePlayerDecks
	{
		/// <summary>
		/// By the faction of the opponent's hero: the cards of every deck, the cards added from
		/// three stars and the cards added at five stars.
		/// </summary>
		private static readonly Dictionary<GameConstants.Faction, int[][]> aiDecks = new Dictionary<GameConstants.Faction, int[][]>
		{
			{ GameConstants.Faction.PRIMAL, new int[][] {
				new int[] { 11, 3, 7, 2, 12, 2, 31, 2, 34, 3, 55, 3, 6, 2, 14, 1, 15, 2, 16, 2, 46, 2, 32, 2, 59, 2, 9, 2 },
				new int[] { 37, 1, 48, 2, 58, 2, 51, 2, 63, 1 },
				new int[] { 181, 1, 91, 1, 35, 2 } } },
			{ GameConstants.Faction.DOMINION, new int[][] {
				new int[] { 19, 3, 25, 2, 27, 2, 39, 3, 40, 2, 42, 2, 43, 2, 20, 1, 22, 2, 44, 2, 41, 2, 49, 2, 38, 1, 52, 2 },
				new int[] { 45, 1, 54, 2, 61, 2, 26, 1, 53, 2 },
				new int[] { 24, 1, 60, 1, 119, 1, 186, 1 } } },
			{ GameConstants.Faction.NETHER, new int[][] {
				new int[] { 137, 3, 162, 2, 164, 2, 173, 2, 106, 3, 11, 3, 104, 2, 115, 2, 90, 2, 149, 2, 16, 2, 200, 2, 131, 1, 74, 2 },
				new int[] { 121, 1, 123, 2, 125, 1, 144, 2, 195, 1 },
				new int[] { 187, 1, 197, 1, 174, 1 } } },
		};

		/// <summary>
		/// The deck of a single-player opponent with the given hero; the more stars, the stronger.
		/// </summary>
		public static List<Deck.CardInfo> GetSingleplayerAIDeck(int heroClass, int starRating)
		{
			int[][] tiers = aiDecks[CardManager.GetReferenceCard(heroClass).Faction];
			List<Deck.CardInfo> deck = Cards(tiers[0]);
			if (starRating >= 3)
				deck.AddRange(Cards(tiers[1]));
			if (starRating >= 5)
				deck.AddRange(Cards(tiers[2]));
			return deck;
		}

		/// <summary>
		/// The player's deck in a tutorial game, by the TutorialManager.TutorialProgress of that
		/// game: the primal base deck, with its three-star cards once the rules games are done.
		/// </summary>
		public static List<Deck.CardInfo> GetTutorialPlayerDeck(int tutorial)
		{
			const int lastRulesTutorial = 4;
			int[][] tiers = aiDecks[GameConstants.Faction.PRIMAL];
			List<Deck.CardInfo> deck = Cards(tiers[0]);
			if (tutorial > lastRulesTutorial)
				deck.AddRange(Cards(tiers[1]));
			return deck;
		}

		/// <summary>
		/// The opponent's deck in tutorial game 1 to 7: the three rules games and the first AI game
		/// against a dominion hero (1 to 4), the first AI game against a primal hero (5), and the
		/// game with the player's own deck against a dominion (6) or a primal hero (7), which adds
		/// the three-star cards.
		/// </summary>
		public static List<Deck.CardInfo> GetTutorialAIDeck(int tutorial)
		{
			bool primal = tutorial == 5 || tutorial == 7;
			int[][] tiers = aiDecks[primal ? GameConstants.Faction.PRIMAL : GameConstants.Faction.DOMINION];
			List<Deck.CardInfo> deck = Cards(tiers[0]);
			if (tutorial >= 6)
				deck.AddRange(Cards(tiers[1]));
			return deck;
		}

		private static List<Deck.CardInfo> Cards(int[] list)
		{
			List<Deck.CardInfo> cards = new List<Deck.CardInfo>();
			for (int i = 0; i + 1 < list.Length; i += 2)
			{
				for (int j = 0; j < list[i + 1]; j++)
					cards.Add(new Deck.CardInfo(list[i]));
			}
			return cards;
		}
	}
}
