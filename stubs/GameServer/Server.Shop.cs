// The game server stand-in: the shop. Everything is paid with influence, which the server
// keeps: boosters of random cards of an alliance, heroes, starter decks, playsets of a cabal,
// cards sold back to the vendor, elite conversion, a video reward and voucher codes. Influence
// itself is bought through the platform's billing, which does not pay here.
using System;
using System.Collections.Generic;
using Extraordinaries.MessageTypes;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GarbeRio.GenericServer;

namespace GameServer
{
	public partial class Server
	{
		private const int HeroPrice = 250;
		private const int DeckPrice = 300;
		private const int PlaysetPrice = 600;
		private const int VideoRewardInfluence = 20;

		private static readonly BoosterProduct[] boosters =
		{
			new BoosterProduct { productID = "10cardboosterprimal", name = "Primal booster", alliance = "primal", price = 100, common = 7, uncommon = 2, rare = 1 },
			new BoosterProduct { productID = "10cardboosterdominion", name = "Dominion booster", alliance = "dominion", price = 100, common = 7, uncommon = 2, rare = 1 },
			new BoosterProduct { productID = "10cardboosternether", name = "Nether booster", alliance = "nether", price = 100, common = 7, uncommon = 2, rare = 1 },
		};

		/// <summary>
		/// The cabals of each alliance; a booster holds their cards and the neutral ones.
		/// </summary>
		private static readonly Dictionary<string, GameConstants.Faction[]> alliances = new Dictionary<string, GameConstants.Faction[]>
		{
			{ "primal", new[] { GameConstants.Faction.ALCHEMISTS, GameConstants.Faction.MYSTICS, GameConstants.Faction.NEUTRAL } },
			{ "dominion", new[] { GameConstants.Faction.COVENANT, GameConstants.Faction.UBERMEN, GameConstants.Faction.NEUTRAL } },
			{ "nether", new[] { GameConstants.Faction.OSIRIS, GameConstants.Faction.DRAGON, GameConstants.Faction.NETHER, GameConstants.Faction.NEUTRAL } },
		};

		/// <summary>
		/// The starter decks on sale, by the name the shop knows them by, with their hero.
		/// </summary>
		private static readonly Dictionary<string, int[]> deckProducts = new Dictionary<string, int[]>
		{
			{ "Servants of the Bear", new[] { 62, FieldTranslations.MenuBearClawRoyalSect } },
			{ "Zahir Apprentices", new[] { 13, FieldTranslations.MenuZahirAlchemists } },
			{ "Danann Faeriefolk", new[] { 50, FieldTranslations.MenuDAnnansBoggarty } },
			{ "Vril Mob", new[] { 47, FieldTranslations.MenuVrilMegaFauna } },
		};

		private static readonly InfluenceProduct[] influenceProducts =
		{
			new InfluenceProduct { productID = "influence_500", amount = 500, bonus = 0, color = "blue" },
			new InfluenceProduct { productID = "influence_1200", amount = 1200, bonus = 200, color = "green" },
			new InfluenceProduct { productID = "influence_2500", amount = 2500, bonus = 500, color = "gold" },
		};

		/// <summary>
		/// What the vendor pays for a common, uncommon and rare card, each normal and elite.
		/// </summary>
		private static readonly VendorPrices vendorPrices = new VendorPrices { prices = new[] { 5, 50, 20, 200, 60, 600 } };

		/// <summary>
		/// The voucher codes and the influence each gives, from the GAME_SERVER_VOUCHERS setting
		/// ("CODE:influence,..."; WELCOME100:100 by default).
		/// </summary>
		private static Dictionary<string, int> Vouchers()
		{
			Dictionary<string, int> vouchers = new Dictionary<string, int>();
			string setting = Environment.GetEnvironmentVariable("GAME_SERVER_VOUCHERS");
			foreach (string entry in (string.IsNullOrEmpty(setting) ? "WELCOME100:100" : setting).Split(','))
			{
				string[] parts = entry.Split(':');
				vouchers[parts[0].Trim().ToUpper()] = int.Parse(parts[1]);
			}
			return vouchers;
		}

		/// <summary>
		/// Takes the price from the account's influence; false when it is not enough.
		/// </summary>
		private static bool Pay(Account account, int price)
		{
			if (account.influence < price)
				return false;
			account.influence -= price;
			account.influenceSpent += price;
			return true;
		}

		/// <summary>
		/// The collectable cards (no heroes, no elite versions) of the factions and rarity.
		/// </summary>
		private static List<Card> CardsOf(GameConstants.Faction[] factions, int rarity)
		{
			return CardManager.GetCardsByRarity(rarity, factions == null ? null : new List<GameConstants.Faction>(factions), false).FindAll(c => !(c is Hero));
		}

		private int RandomCard(GameConstants.Faction[] factions, int rarity)
		{
			List<Card> cards = CardsOf(factions, rarity);
			return cards[random.Next(cards.Count)].CardClass;
		}

		private ReplyMessage Handle(Connection connection, GetInfluenceMessage message)
		{
			return new GetInfluenceReply { influence = connection.account.influence };
		}

		private ReplyMessage Handle(Connection connection, GetBoosterProductsMessage message)
		{
			return new GetBoosterProductsReply { products = boosters };
		}

		/// <summary>
		/// The tutorial's booster: the next booster bought is free, once.
		/// </summary>
		private ReplyMessage Handle(Connection connection, ChooseBoosterMessage message)
		{
			if (connection.account.boosterChosen)
				return new ReplyMessage { error = "Booster already chosen" };
			connection.account.boosterChosen = true;
			connection.account.freeBooster = true;
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, PurchaseBoosterMessage message)
		{
			Account account = connection.account;
			BoosterProduct product = Array.Find(boosters, b => b.productID == message.productID);
			if (product == null)
				return new PurchaseBoosterReply { error = "No such product" };
			if (account.freeBooster)
				account.freeBooster = false;
			else if (!Pay(account, product.price))
				return new PurchaseBoosterReply { error = "Not enough influence" };
			List<CardData> cards = new List<CardData>();
			int[] counts = { product.common, product.uncommon, product.rare };
			for (int rarity = 0; rarity < counts.Length; rarity++)
			{
				for (int i = 0; i < counts[rarity]; i++)
				{
					int cardClass = RandomCard(alliances[product.alliance], rarity);
					account.AddCards(cardClass, 1);
					cards.Add(new CardData { cardClass = cardClass });
				}
			}
			return new PurchaseBoosterReply { cards = cards.ToArray(), newInfluence = account.influence };
		}

		/// <summary>
		/// The heroes on sale: every hero the player does not have yet.
		/// </summary>
		private ReplyMessage Handle(Connection connection, GetCardProductsMessage message)
		{
			List<CardProduct> products = new List<CardProduct>();
			foreach (Card card in CardManager.GetCardsMatching(c => c is Hero && connection.account.Owned(c.CardClass) == 0))
				products.Add(new CardProduct { cardClass = card.CardClass, price = HeroPrice });
			return new GetCardProductsReply { products = products.ToArray() };
		}

		private ReplyMessage Handle(Connection connection, PurchaseCardMessage message)
		{
			Account account = connection.account;
			if (!(CardManager.GetReferenceCard(message.cardClass) is Hero) || account.Owned(message.cardClass) > 0)
				return new PurchaseReply { error = "Not for sale" };
			if (!Pay(account, HeroPrice))
				return new PurchaseReply { error = "Not enough influence" };
			account.AddCards(message.cardClass, 1);
			return new PurchaseReply { newInfluence = account.influence };
		}

		private ReplyMessage Handle(Connection connection, GetVendorPricesMessage message)
		{
			return new GetVendorPricesReply { prices = vendorPrices };
		}

		private ReplyMessage Handle(Connection connection, SellCardToVendorMessage message)
		{
			Account account = connection.account;
			Card card = CardManager.GetReferenceCard(message.cardClass);
			if (card is Hero)
				return new ReplyMessage { error = "Heroes cannot be sold" };
			if (account.Owned(message.cardClass) == 0)
				return new ReplyMessage { error = "Card not owned" };
			account.AddCards(message.cardClass, -1);
			account.influence += vendorPrices.GetPrice(card.Rarity, card.IsElite);
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, ConvertToEliteMessage message)
		{
			Account account = connection.account;
			if (CardManager.GetReferenceCard(message.cardClass).IsElite)
				return new ReplyMessage { error = "The card is elite already" };
			if (account.Owned(message.cardClass) < GameConstants.CARDS_FOR_ELITE)
				return new ReplyMessage { error = "Not enough copies" };
			account.AddCards(message.cardClass, -GameConstants.CARDS_FOR_ELITE);
			account.AddCards(CardManager.EliteVersionOf(message.cardClass), 1);
			return new ReplyMessage();
		}

		/// <summary>
		/// The collection tutorial's gift: one owned card's elite version, once.
		/// </summary>
		private ReplyMessage Handle(Connection connection, ChooseTutorialEliteMessage message)
		{
			Account account = connection.account;
			if (account.tutorialElite != 0)
				return new ReplyMessage { error = "Tutorial elite already chosen" };
			if (account.Owned(message.cardClass) == 0 || CardManager.GetReferenceCard(message.cardClass).IsElite)
				return new ReplyMessage { error = "Card not owned" };
			account.tutorialElite = CardManager.EliteVersionOf(message.cardClass);
			account.AddCards(account.tutorialElite, 1);
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, GetDeckProductsMessage message)
		{
			List<DeckProduct> products = new List<DeckProduct>();
			foreach (KeyValuePair<string, int[]> pair in deckProducts)
			{
				DeckData deck = StarterDeck(pair.Value[0]);
				DeckProduct product = new DeckProduct { productID = pair.Key, productIDKey = pair.Value[1], descriptionKey = FieldTranslations.ShopMenuTextDecks, hero = deck.heroId, price = DeckPrice, cards = new List<int>() };
				foreach (CardCountData count in deck.cards)
				{
					for (int i = 0; i < count.count; i++)
						product.cards.Add(count.cardClass);
				}
				products.Add(product);
			}
			return new GetDeckProductsReply { products = products };
		}

		private ReplyMessage Handle(Connection connection, PurchaseDeckMessage message)
		{
			int[] product;
			if (!deckProducts.TryGetValue(message.productID, out product))
				return new PurchaseReply { error = "No such product" };
			if (!Pay(connection.account, DeckPrice))
				return new PurchaseReply { error = "Not enough influence" };
			GiveDeck(connection.account, StarterDeck(product[0]));
			return new PurchaseReply { newInfluence = connection.account.influence };
		}

		private static readonly GameConstants.Faction[] cabals =
		{
			GameConstants.Faction.ALCHEMISTS, GameConstants.Faction.MYSTICS, GameConstants.Faction.COVENANT, GameConstants.Faction.UBERMEN,
			GameConstants.Faction.OSIRIS, GameConstants.Faction.DRAGON
		};

		private ReplyMessage Handle(Connection connection, GetPlaysetProductsMessage message)
		{
			List<PlaysetProduct> products = new List<PlaysetProduct>();
			foreach (GameConstants.Faction cabal in cabals)
				products.Add(new PlaysetProduct { cabal = (int)cabal, price = PlaysetPrice });
			return new GetPlaysetProductsReply { products = products };
		}

		/// <summary>
		/// A playset tops the collection up to three copies of every common and uncommon card
		/// of the cabal.
		/// </summary>
		private ReplyMessage Handle(Connection connection, PurchasePlaysetMessage message)
		{
			Account account = connection.account;
			GameConstants.Faction cabal = (GameConstants.Faction)message.cabal;
			if (Array.IndexOf(cabals, cabal) < 0)
				return new PurchaseReply { error = "No such product" };
			if (!Pay(account, PlaysetPrice))
				return new PurchaseReply { error = "Not enough influence" };
			for (int rarity = 0; rarity < 2; rarity++)
			{
				foreach (Card card in CardsOf(new[] { cabal }, rarity))
					account.AddCards(card.CardClass, Math.Max(0, GameConstants.MAX_NUMBER_OF_SAME_CARD_IN_DECK - account.Owned(card.CardClass)));
			}
			return new PurchaseReply { newInfluence = account.influence };
		}

		private ReplyMessage Handle(Connection connection, GetInfluenceProductsMessage message)
		{
			return new GetInfluenceProductsReply { products = influenceProducts };
		}

		private ReplyMessage Handle(Connection connection, GetWebStoreURLMessage message)
		{
			return new GetWebStoreURLReply { url = GameConstants.WEB_SHOP_URL + "?uid=" + connection.account.id + string.Concat(message.parameters ?? new List<string>()) };
		}

		private ReplyMessage Handle(Connection connection, GiveVideoRewardMessage message)
		{
			connection.account.influence += VideoRewardInfluence;
			return new GiveVideoRewardReply { reward = VideoRewardInfluence };
		}

		/// <summary>
		/// A voucher code gives its influence once an account; without redeem it is only checked.
		/// </summary>
		private ReplyMessage Handle(Connection connection, RedeemVoucherMessage message)
		{
			string code = (message.code ?? string.Empty).Trim().ToUpper();
			int influence;
			if (!Vouchers().TryGetValue(code, out influence))
				return new RedeemVoucherReply { error = "Invalid code" };
			if (connection.account.redeemedVouchers.Contains(code))
				return new RedeemVoucherReply { error = "Code already used" };
			if (message.redeem)
			{
				connection.account.redeemedVouchers.Add(code);
				connection.account.influence += influence;
			}
			return new RedeemVoucherReply { description = "You received " + influence + " influence." };
		}
	}
}
