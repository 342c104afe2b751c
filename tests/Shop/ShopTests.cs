/*
 * Tests the in-game shop against a server started for each test. ShopTests takes one account
 * through buying a booster, a hero card and a starter deck, selling and converting cards, a
 * playset, a voucher and the influence page, checking card counts and influence after each step.
 * ShopRuleTests checks that prices are charged only when enough influence is held and that the
 * server refuses sales, purchases, conversions and codes its rules don't allow. The helpers reach
 * the server's account list by reflection to set what a player owns, read influence through the
 * message API and press buttons on shop rows chosen by their data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Extraordinaries.MessageTypes;
using GameServer;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using Xunit;

public class ShopTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	/// <summary>
	/// The server's record of a player, for a test to set up what the player owns.
	/// </summary>
	public static GameServer.Account AccountOf(Server server, string username)
	{
		// The server keeps its accounts in a private field, read here by reflection. Find returns
		// null for a name with no account.
		List<GameServer.Account> accounts = (List<GameServer.Account>)typeof(Server).GetField("accounts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server);
		return accounts.Find(a => a.username == username);
	}

	public static int Influence()
	{
		return ServerHelper.Reply<int>(done => MessageCreator._GetInfluence((error, influence) => done(influence)));
	}

	/// <summary>
	/// Presses a button of the first row of the shop's list that the test picks.
	/// </summary>
	public static void Press(Func<ShopListItem, bool> row, string button = "Button")
	{
		// First throws when no row in use matches; the press is followed by one second of host
		// time.
		ShopListItem item = Shop.Instance.GetScrollList().ItemsInUse.First(row);
		HostHelper.Do("send " + item.name + "/" + button + " Press", 1f);
	}

	private static int Owned(int cardClass)
	{
		return CardStorage.Instance.GetCardCountFromPoolNoEx(cardClass);
	}

	[Fact]
	public void ThePlayerBuysSellsConvertsRedeemsAndIsRewardedButBuysNoInfluenceUnpaid()
	{
		AccountHelper.ToLoginScreen();
		AccountHelper.LogIn("oli", "secret1", true);
		GameServer.Account account = AccountOf(server, "oli");
		// The account gets 2000 influence and 11 copies of card class 11 on the server before the
		// client downloads its cards, so the client's pool holds them.
		account.influence = 2000;
		account.pool[11] = 11;
		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		CardStorage.Instance.DownloadCardsFromServer(null);
		HostHelper.Expect(STATES.ShopScreen, "ShopScreen", 1f);

		// The booster adds 10 cards and costs 100, leaving 1900.
		int cards = CardStorage.Instance.GetCardPool().Values.Sum();
		Press(i => Shop.SUB_STATE.BOOSTER.Equals(i.Data));
		Press(i => ((BoosterProduct)i.Data).productID == "10cardboosterprimal", "ButtonBuyBooster");
		HostHelper.Do("send SimplePopup Yes", 2f);
		Assert.Equal(cards + 10, CardStorage.Instance.GetCardPool().Values.Sum());
		Assert.Equal(1900, Influence());
		HostHelper.Do("Back");
		HostHelper.Do("Back");

		Press(i => Shop.SUB_STATE.HERO_SHOP.Equals(i.Data));
		// The hero card of class 13 costs 250, leaving 1650.
		Press(i => i.Card.CardClass == 13);
		HostHelper.Do("send Shop CardShopPurchaseCard", 1f);
		Assert.Equal(1, Owned(13));
		Assert.Equal(1650, Influence());
		HostHelper.Do("send ZoomedCardView Dismiss");
		HostHelper.Do("Back");

		Press(i => Shop.SUB_STATE.MY_COLLECTION.Equals(i.Data));
		Press(i => CardManager.GetReferenceCard(11).Faction.Equals(i.Data));
		Press(i => i.Card != null && i.Card.CardClass == 11);
		int copies = Owned(11);
		HostHelper.Do("send Shop CardShopSellCard");
		// Selling one copy of class 11 pays 5, making 1655. Converting to elite then takes 10 more
		// copies, so 11 are gone in all and one card of class 1011 appears.
		Assert.Equal("Sell this card for 5 influence?", UnityEngine.Object.FindObjectOfType<SimplePopup>().Message.Text);
		HostHelper.Do("send SimplePopup Yes", 1f);
		Assert.Equal(copies - 1, Owned(11));
		Assert.Equal(1650 + 5, Influence());
		HostHelper.Do("send Shop CardShopConvertCardToElite");
		HostHelper.Do("send SimplePopup Yes", 1f);
		Assert.Equal(copies - 11, Owned(11));
		Assert.Equal(1, Owned(1011));
		HostHelper.Do("Back");
		HostHelper.Do("Back");

		Press(i => Shop.SUB_STATE.STARTER_DECKS.Equals(i.Data));
		int decks = CardStorage.Instance.GetDeckList().Count;
		Press(i => ((DeckProduct)i.Data).productID == "Vril Mob", "ButtonBuyDeck");
		HostHelper.Do("send SimplePopup Yes", 2f);
		// The starter deck costs 300, adds one deck and returns the shop to its main page.
		Assert.Equal(1655 - 300, Influence());
		Assert.Equal(decks + 1, CardStorage.Instance.GetDeckList().Count);
		Assert.Equal(Shop.SUB_STATE.MAIN, Shop.Instance.SubState);

		Press(i => Shop.SUB_STATE.PLAYSETS.Equals(i.Data));
		Press(i => GameConstants.Faction.MYSTICS.Equals(i.Data));
		HostHelper.Do("send SimplePopup Yes", 2f);
		// The playset costs 600, leaving 755, and every non-hero card of that faction listed for
		// rarity 0 is then owned at least three times.
		Assert.Equal(1355 - 600, Influence());
		Assert.All(CardManager.GetCardsByRarity(0, new List<GameConstants.Faction> { GameConstants.Faction.MYSTICS }, false).Where(c => !(c is Hero)), c => Assert.True(Owned(c.CardClass) >= 3));
		HostHelper.Do("Back");

		Press(i => Shop.SUB_STATE.VOUCHERS.Equals(i.Data));
		HostHelper.Do("send codeField Type welcome100");
		HostHelper.Do("send voucherScreen Redeem", 1f);
		// The voucher pays 100 once; redeeming the same code again leaves influence at 855.
		Assert.Equal(755 + 100, Influence());
		HostHelper.Do("send voucherScreen Redeem", 1f);
		Assert.Equal(855, Influence());
		HostHelper.Do("Back");

		Press(i => Shop.SUB_STATE.INFLUENCE.Equals(i.Data), "Button");
		HostHelper.Do("", 1f);
		Press(i => i.Data is InfluenceProduct);
		HostHelper.Do("", 1f);
		// Opening the influence page and pressing a product without paying leave influence at 855,
		// while the row with no data adds 20.
		Assert.Equal(855, Influence());
		Press(i => i.Data == null);
		Assert.Equal(855 + 20, Influence());

		// The shop left behind no longer hears the store.
		HostHelper.Do("Back");
		HostHelper.Expect(STATES.MainMenu, "Back");
		// After the shop is left, the store's static inventory event holds no handler, so it reads
		// null.
		Assert.Null(typeof(GoogleIABManager).GetField("queryInventorySucceededEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
	}
}

public class ShopRuleTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	/// <summary>
	/// Turns an API call whose callback takes only an error into that error text, for asserting
	/// refusals.
	/// </summary>
	private static string Error(Action<DelegateResult> send)
	{
		return ServerHelper.Reply<string>(done => send(error => done(error)));
	}

	[Fact]
	public void PricesAreTakenOnlyFromEnoughInfluenceAndTheRulesRefuseTheRest()
	{
		AccountHelper.ToLoginScreen();
		AccountHelper.LogIn("pia", "secret1", true);
		GameServer.Account account = ShopTests.AccountOf(server, "pia");
		// 50 influence is less than the 100 a booster costs, so every buy below must be refused.
		account.influence = 50;
		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		// The play menu's influence button opens the shop on its influence page.
		HostHelper.Expect(STATES.PlayMenu, "PlayMenuScreen");
		HostHelper.Expect(STATES.ShopScreen, "ShopScreenInfluence", 1f);
		Assert.Equal(Shop.SUB_STATE.INFLUENCE, Shop.Instance.SubState);
		Assert.Contains(Shop.Instance.GetScrollList().ItemsInUse, i => i.Data is InfluenceProduct);
		HostHelper.Do("Back");
		ShopTests.Press(i => Shop.SUB_STATE.BOOSTER.Equals(i.Data));
		ShopTests.Press(i => i.Data is BoosterProduct, "ButtonBuyBooster");
		// The client shows the insufficient-influence popup and influence stays at 50; a booster
		// bought directly from the server is refused as well.
		Assert.Equal(Translations.GetString(FieldTranslations.InsufficientInfluence), UnityEngine.Object.FindObjectOfType<SimplePopup>().Message.Text);
		Assert.Equal(50, ShopTests.Influence());
		Assert.Equal("Not enough influence", ServerHelper.Reply<string>(done => MessageCreator._PurchaseBooster((error, cards, influence) => done(error), "10cardboosterdominion")));

		VendorPrices prices = ServerHelper.Reply<VendorPrices>(done => MessageCreator._GetVendorPrices((error, p) => done(p)));
		// Vendor prices are ordered: a higher first argument or a set flag gives a higher price.
		Assert.True(prices.GetPrice(2, false) > prices.GetPrice(0, false));
		Assert.True(prices.GetPrice(0, true) > prices.GetPrice(0, false));
		// Card 62 can be neither sold nor bought, and class 11 has too few copies to convert; none
		// of these refusals, nor the unknown voucher code, costs any influence.
		Assert.Equal("Heroes cannot be sold", Error(done => MessageCreator._SellCardToVendor(done, 62)));
		Assert.Equal("Not for sale", ServerHelper.Reply<string>(done => MessageCreator._PurchaseCard((error, influence) => done(error), 62)));
		Assert.Equal("Not enough copies", Error(done => MessageCreator._ConvertToElite(done, 11)));
		Assert.Equal("Invalid code", ServerHelper.Reply<string>(done => MessageCreator._RedeemVoucher((error, text) => done(error), true, "NOSUCHCODE")));
		Assert.Equal(50, ShopTests.Influence());
	}
}
