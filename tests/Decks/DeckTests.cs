/*
 * Tests deck handling at two levels. DeckManagementTests drives the deck editor of a new player
 * against a local server: it builds a deck, reads back what the server saved, deletes a deck and
 * starts an offline game with the one left. DeckRuleTests fills CardStorage with a chosen
 * collection and checks how copies are counted and how many copies the editor lets into a deck.
 */
using System;
using System.Collections.Generic;
using GameServer;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using Xunit;

public class DeckManagementTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	[Fact]
	public void APlayerBuildsSavesAndDeletesADeckThenPlaysTheChosenOne()
	{
		AccountHelper.ToLoginScreen();
		AccountHelper.LogIn("fay", "secret1", true);
		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		HostHelper.Expect(STATES.DeckManagement, "DeckManager");
		HostHelper.Do("CreateNewDeck");
		// Picking class 13 as the hero leaves the editor in CREATE_NEW. The editor is in EDITING
		// only after 62 is picked and cards are added.
		HostHelper.Do("send DeckEditor SelectHero 13");
		Assert.Equal(DeckEditor.SUB_STATE.CREATE_NEW, DeckEditor.Instance.SubState);
		HostHelper.Do("send DeckEditor SelectHero 62");
		foreach (int card in new[] { 11, 11, 11, 15, 16 })
			HostHelper.Do("send DeckEditor AddCard " + card);
		HostHelper.Do("send DeckEditor RemoveCard 16");
		Assert.Equal(DeckEditor.SUB_STATE.EDITING, DeckEditor.Instance.SubState);
		// Back returns the editor to MAIN, and the deck read back from the server below shows that
		// the deck was saved.
		HostHelper.Do("Back", 1f);
		Assert.Equal(DeckEditor.SUB_STATE.MAIN, DeckEditor.Instance.SubState);

		List<DeckData> downloaded = null;
		// Only the deck list is kept from the callback. The host must then run long enough for the
		// reply to arrive, or downloaded is still null when it is read.
		MessageCreator._GetUserInfoAndCards((error, info, pool, decks, a, b, c, d, e, f, g, h, i, j, k) => downloaded = decks);
		Host.GameHost.Run(1f);
		DeckData saved = downloaded[1];
		// Three copies of 11, one of 15 and one of 16 were added, then 16 was removed. Even so,
		// the saved deck has two entries, with only two copies of 11.
		Assert.Equal(2, saved.cards.Count);
		Assert.Equal(2, saved.cards.Find(card => card.cardClass == 11).count);

		HostHelper.Do("send DeckEditor SelectDeck 0");
		// Deck 0 is selected and deleted. The id of deck 1 is kept to show that the only deck left
		// is the one built above.
		int keptDeck = CardStorage.Instance.GetDeck(1).id;
		HostHelper.Do("DeleteDeck");
		HostHelper.Do("send DeckEditor ConfirmDelete", 1f);
		Assert.Equal(keptDeck, Assert.Single(CardStorage.Instance.GetDeckList()).id);

		HostHelper.Expect(STATES.MainMenu, "Back");
		HostHelper.Expect(STATES.PlayMenu, "PlayMenuScreen");
		HostHelper.Expect(STATES.SinglePlayerLobby, "OfflineGame");
		// Lobby choice 2 decides the opponent, whose hero must match the hero of scenario 2.
		HostHelper.Expect(STATES.DeckSelection, "send SinglePlayerLobbyMenu Choose 2");
		HostHelper.Expect(STATES.MainGame, "send DeckSelection Choose 0");
		Assert.Equal(0, SaveManager.GetLastChosenDeck());
		Assert.Equal(62, Game.Instance.LocalPlayer.HeroCard.CardClass);
		// The remaining deck's two copies of 11 plus one of 15 make three cards split between deck
		// and hand.
		Assert.Equal(3, Game.Instance.LocalPlayer.DeckSize + Game.Instance.LocalPlayer.HandSize);
		Assert.Equal(SinglePlayerGame.Instance.currentScenarios[2].hero.CardClass, Game.Instance.OpposingPlayer.HeroCard.CardClass);
	}
}

public class DeckRuleTests
{
	/// <summary>
	/// Arguments come in class and count pairs: Collection(11, 10, 15, 1) gives ten copies of 11
	/// and one of 15. An odd number of arguments would index past the end of the array.
	/// </summary>
	private static void Collection(params int[] classAndCount)
	{
		TestSetup.LoadCards();
		List<CardCountData> pool = new List<CardCountData>();
		for (int i = 0; i < classAndCount.Length; i += 2)
			pool.Add(new CardCountData(classAndCount[i], classAndCount[i + 1]));
		CardStorage.Instance.InitializeCards(pool, new List<DeckData>());
	}

	[Fact]
	public void TheCollectionCountsCopiesAndTurnsTenIntoAnEliteCard()
	{
		Collection(11, 10, 15, 1);
		CardStorage.Instance.DecrementCountInPoolFor(15);
		Assert.Equal(0, CardStorage.Instance.GetCardCountFromPoolNoEx(15));
		// At zero copies, the NoEx read gives 0, while the plain read throws KeyNotFoundException
		// for the same class.
		Assert.Throws<KeyNotFoundException>(() => CardStorage.Instance.GetCardCountFromPool(15));
		// Ten copies of 11 become one copy of its elite version and leave none of the normal card.
		CardStorage.Instance.ConvertedToElite(11);
		Assert.Equal(0, CardStorage.Instance.GetCardCountFromPoolNoEx(11));
		Assert.Equal(1, CardStorage.Instance.GetCardCountFromPool(CardManager.EliteVersionOf(11)));
	}

	[Fact]
	public void ADeckTakesOwnedCopiesUpToThreeAndNoHero()
	{
		Collection(62, 1, 11, 4, 15, 1);
		HostHelper.NewInstall();
		HostHelper.Boot();
		HostHelper.GoTo(STATES.DeckManagement);
		DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.CREATE_NEW);
		DeckEditor.Instance.SelectHero(62);
		Host.GameHost.Run(0.5f);
		// The hero's class cannot be added as a card. Four adds of 11 stop at three in the deck
		// and leave the fourth owned copy in the editor's pool. With only one 15 owned, the second
		// add of 15 leaves the count at one.
		Assert.False(DeckEditor.Instance.CanAdd(62));
		for (int i = 0; i < 4; i++)
			DeckEditor.Instance.AddCard(11);
		DeckEditor.Instance.AddCard(15);
		DeckEditor.Instance.AddCard(15);
		Assert.Equal(3, DeckEditor.Instance.deckEdit.Cards.Find(c => c.cardClass == 11).count);
		Assert.Equal(1, DeckEditor.Instance.deckEdit.Cards.Find(c => c.cardClass == 15).count);
		Assert.Equal(1, DeckEditor.Instance.cardPoolEdit.Cards.Find(c => c.cardClass == 11).count);
		Assert.False(CardStorage.IsValidDeck(new DeckData { heroId = 62, cards = DeckEditor.Instance.deckEdit.Cards }));
	}
}
