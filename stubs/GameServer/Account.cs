// The game server stand-in: what it keeps of a player, in memory.
using System;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;

namespace GameServer
{
	public class Account
	{
		public const int StartingInfluence = 500;

		public int id;
		public string username;
		public string email;
		public string password;
		public string facebookId;
		public int platform;
		public bool passwordSetByUser;
		public DateTime created = DateTime.UtcNow;
		public DateTime lastRetentionAward = DateTime.UtcNow.Date;

		public int influence = StartingInfluence;
		public int influenceSpent;
		public int experience;
		public double rating = 1000;
		public int wins;
		public int losses;
		public int rankedMatches;
		public int friendMatches;

		public readonly Dictionary<int, int> pool = new Dictionary<int, int>();
		public readonly List<DeckData> decks = new List<DeckData>();
		public int nextDeckId = 1;
		public bool defaultDeckChosen;
		public bool boosterChosen;
		public bool freeBooster;
		public int tutorialElite;
		public bool skippedTutorial;
		public readonly List<int> tutorialsDone = new List<int>();
		public readonly List<RewardCards> rewards = new List<RewardCards>();
		public List<QuestData> quests;
		public DateTime nextDailies;
		public readonly HashSet<string> redeemedVouchers = new HashSet<string>();

		public void AddCards(int cardClass, int count)
		{
			int owned;
			pool.TryGetValue(cardClass, out owned);
			if (owned + count > 0)
				pool[cardClass] = owned + count;
			else
				pool.Remove(cardClass);
		}

		public int Owned(int cardClass)
		{
			int owned;
			pool.TryGetValue(cardClass, out owned);
			return owned;
		}

		public List<CardCountData> Pool()
		{
			List<CardCountData> cards = new List<CardCountData>();
			foreach (KeyValuePair<int, int> pair in pool)
				cards.Add(new CardCountData(pair.Key, pair.Value));
			return cards;
		}
	}
}
