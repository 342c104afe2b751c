// The game server stand-in: the player's information, collection and decks.
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GarbeRio.GenericServer;
using Messages;
using MessagesAdditional;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>
		/// The starter decks, as CardManager holds them (decks 1 to 4), by their hero.
		/// </summary>
		private static DeckData StarterDeck(int heroClass)
		{
			for (int deckId = 1; deckId <= 4; deckId++)
			{
				int heroId;
				List<Deck.CardInfo> cards = CardManager.GetDeck(deckId, out heroId);
				if (heroId != heroClass)
					continue;
				DeckData deck = new DeckData { heroId = heroId, name = CardManager.GetReferenceCard(heroId).DebugName };
				foreach (Deck.CardInfo info in cards)
				{
					CardCountData count = deck.cards.Find(c => c.cardClass == info.CardClass);
					if (count == null)
						deck.cards.Add(new CardCountData(info.CardClass, 1));
					else
						count.count++;
				}
				return deck;
			}
			return null;
		}

		/// <summary>
		/// Gives the account a deck's cards and hero, and the deck itself.
		/// </summary>
		private DeckData GiveDeck(Account account, DeckData deck)
		{
			account.AddCards(deck.heroId, 1);
			foreach (CardCountData count in deck.cards)
				account.AddCards(count.cardClass, count.count);
			deck.id = account.nextDeckId++;
			account.decks.Add(deck);
			return deck;
		}

		private ReplyMessage Handle(Connection connection, GetUserInfoAndCardsMessage message)
		{
			Account account = connection.account;
			UserInformation info = new UserInformation
			{
				username = account.username,
				email = account.email,
				rating = account.rating,
				trueRating = account.rating,
				wins = account.wins,
				losses = account.losses,
				influence = account.influence,
				SPexperience = account.experience,
				userId = account.id,
				facebookId = account.facebookId,
				registerPlatform = account.platform,
				isPasswordSetByUser = account.passwordSetByUser,
				leaderboardRank = LeaderboardRank(account)
			};
			return new GetUserInfoAndCardsReply
			{
				userInfo = info,
				cardPool = account.Pool(),
				deckList = new List<DeckData>(account.decks),
				isDefaultDeckChosen = account.defaultDeckChosen,
				isBoosterChosen = account.boosterChosen,
				tutorialElite = account.tutorialElite,
				userSkippedTutorial = account.skippedTutorial,
				tutorialsDone = new List<int>(account.tutorialsDone),
				rewardCards = new List<RewardCards>(account.rewards),
				rankedMatches = account.rankedMatches,
				friendMatches = account.friendMatches,
				influenceSpent = account.influenceSpent
			};
		}

		/// <summary>
		/// The place of the account among all accounts by rating, 1 for the best.
		/// </summary>
		private int LeaderboardRank(Account account)
		{
			return accounts.FindAll(a => a.rating > account.rating).Count + 1;
		}

		/// <summary>
		/// The first deck of a new player: the starter deck of the hero that is chosen.
		/// </summary>
		private ReplyMessage Handle(Connection connection, ChooseDefaultDeckMessage message)
		{
			Account account = connection.account;
			DeckData deck = StarterDeck(message.deckId);
			if (deck == null)
				return new ChooseDefaultDeckReply { error = "No such deck" };
			if (account.defaultDeckChosen)
				return new ChooseDefaultDeckReply { error = "Default deck already chosen" };
			account.defaultDeckChosen = true;
			return new ChooseDefaultDeckReply { deck = GiveDeck(account, deck), cardPool = account.Pool() };
		}

		/// <summary>
		/// Keeps a deck the player made or changed; it may hold only cards the player owns.
		/// </summary>
		private ReplyMessage Handle(Connection connection, SynchroniseDeckMessage message)
		{
			Account account = connection.account;
			DeckData deck = message.deck;
			if (deck == null || account.Owned(deck.heroId) == 0)
				return new SynchroniseDeckReply { error = "The deck needs a hero the player owns" };
			foreach (CardCountData count in deck.cards)
			{
				if (count.count > account.Owned(count.cardClass))
					return new SynchroniseDeckReply { error = "Not enough copies of card " + count.cardClass };
			}
			int index = account.decks.FindIndex(d => d.id == deck.id);
			if (index < 0)
			{
				deck.id = account.nextDeckId++;
				account.decks.Add(deck);
			}
			else
				account.decks[index] = deck;
			return new SynchroniseDeckReply { deck = deck };
		}

		private ReplyMessage Handle(Connection connection, DeleteDeckMessage message)
		{
			if (connection.account.decks.RemoveAll(d => d.id == message.deckId) == 0)
				return new ReplyMessage { error = "No such deck" };
			return new ReplyMessage();
		}
	}
}
