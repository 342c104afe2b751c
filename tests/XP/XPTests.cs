/*
 * Checks single-player XP and level rewards against a server started for each test. XPTests wins
 * two scenario matches by forfeiting for the AI. It then works the level-up view's unlock and
 * redraw buttons and checks cards owned and influence spent. LevelRuleTests checks the XP-to-level
 * table and the server's reward sets and influence rule directly through MessageCreator calls.
 * ServerHelper.Reply turns each callback's argument into a returned value so assertions can be
 * written in line.
 */
using System;
using GameServer;
using GarbeRio.GameEngine;
using UnityEngine;
using Xunit;

public class XPTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	/// <summary>
	/// A single-player match against the strongest opponent of the lobby, won when the AI gives up.
	/// </summary>
	private static int WinSinglePlayerMatch()
	{
		MatchScreenTests.FromMainMenuToMatch(4);
		// The scenario's XP is read while it is still the chosen one, before the forfeit ends the
		// match.
		int xp = SinglePlayerGame.Instance.GetXPGainFromScenario();
		PlayController.Instance.Forfeit(Game.Instance.OpposingPlayer.PlayerID);
		Host.GameHost.Run(4f);
		Assert.Equal(true, SinglePlayerGame.Instance.gameWon);
		return xp;
	}

	[Fact]
	public void WinsAddTheScenarioXPAndALevelUpsRewardsGoToTheCollection()
	{
		AccountHelper.ToLoginScreen();
		AccountHelper.LogIn("ivy", "secret1", true);
		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		int first = WinSinglePlayerMatch();
		// One win gives exactly its scenario XP and stays below level 2, so no level-up view
		// appears.
		Assert.Equal(first, XPManager.Instance.Experience);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LevelUpView>());

		HostHelper.Expect(STATES.PlayMenu, "GameOver");
		HostHelper.Expect(STATES.MainMenu, "Back");
		// The screens after a match take presses again.
		HostHelper.Expect(STATES.ShopScreen, "ShopScreen", 1f);
		ShopTests.Press(i => Shop.SUB_STATE.HERO_SHOP.Equals(i.Data));
		Assert.Equal(Shop.SUB_STATE.HERO_SHOP, Shop.Instance.SubState);
		HostHelper.Do("Back");
		HostHelper.Expect(STATES.MainMenu, "Back");
		int second = WinSinglePlayerMatch();
		// The two awards together reach level 2, which brings up the level-up view.
		Assert.Equal(first + second, XPManager.Instance.Experience);
		Assert.Equal(2, XPManager.Instance.currentLevel);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LevelUpView>());

		// Influence before any unlock, kept for the cost check at the end.
		int before = ServerHelper.Reply<int>(done => MessageCreator._GetInfluence((error, amount) => done(amount)));
		HostHelper.Do("send LevelUpView(Clone) BackgroundPressed");
		// An unlock refused for want of influence can be tried again.
		GameServer.Account account = ShopTests.AccountOf(server, "ivy");
		// With the server account at zero influence the unlock is refused, and its button must
		// stay enabled so it can be pressed again once influence is restored.
		account.influence = 0;
		HostHelper.Do("send LevelUpView(Clone) ButtonUnlockUncommonCardPressed", 1f);
		Assert.True(UnityEngine.Object.FindObjectOfType<LevelUpView>().buttonUnlockUncommon.GetComponent<UIButton>().controlIsEnabled);
		account.influence = before;
		HostHelper.Do("send LevelUpView(Clone) ButtonUnlockUncommonCardPressed", 1f);
		HostHelper.Do("send LevelUpView(Clone) ButtonRedrawCommonCardPressed", 1f);
		// Counted before confirming; confirming must add two cards to the pool.
		int owned = OwnedCards();
		HostHelper.Do("send LevelUpView(Clone) ButtonCheckMarkPressed");
		HostHelper.Do("send SimplePopup Yes", 1f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LevelUpView>());

		Assert.Equal(owned + 2, OwnedCards());

		// The two paid presses together cost 120 influence, 100 and 20.
		Assert.Equal(before - 100 - 20, ServerHelper.Reply<int>(done => MessageCreator._GetInfluence((error, amount) => done(amount))));
		Assert.Equal(2, ShopTests.AccountOf(server, "ivy").wins);
	}

	private static int OwnedCards()
	{
		int owned = 0;
		// Adds up the counts, so each copy of a card counts.
		foreach (int count in CardStorage.Instance.GetCardPool().Values)
			owned += count;
		return owned;
	}
}

public class LevelRuleTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	[Fact]
	public void LevelsFollowTheRequirementsAndALockedCardNeedsTheInfluence()
	{
		// Level 2 starts at exactly 1000 XP, and XPRequirement(4) gives level 5, so requirement n
		// is the XP at which level n + 1 starts.
		Assert.Equal(1, SPConfig.GetLevelWithXP(999));
		Assert.Equal(2, SPConfig.GetLevelWithXP(1000));
		Assert.Equal(5, SPConfig.GetLevelWithXP(SPConfig.XPRequirement(4)));
		Assert.Equal(952, SPConfig.XpFromWinning(10));

		HostHelper.NewInstall();
		HostHelper.Boot();
		Assert.Null(ServerHelper.Reply<string>(done => MessageCreator._Register((error, account) => done(error), "jon", "pw1")));
		Assert.Null(ServerHelper.Reply<string>(done => MessageCreator._LogIn(error => done(error), "jon", "pw1")));
		// XPRequirement(9) reaches level 10, and nine reward sets come back, one per level gained.
		Assert.Null(ServerHelper.Reply<string>(done => MessageCreator._GainedXP(error => done(error), SPConfig.XPRequirement(9))));
		var rewards = ServerHelper.Reply<System.Collections.Generic.List<GarbeRio.Extraordinaries.Server.RewardCards>>(done =>
			MessageCreator._GetUserInfoAndCards((error, info, pool, decks, a, b, c, d, e, sets, f, g, h, i, j) => done(sets)));
		Assert.Equal(9, rewards.Count);
		// A set has an uncommon card exactly when its level is a multiple of 5, and only level 10
		// has a rare one.
		Assert.All(rewards, set => Assert.Equal(set.level % 5 == 0, set.uncommon != null));
		Assert.Equal(new[] { 10 }, rewards.FindAll(set => set.rare != null).ConvertAll(set => set.level).ToArray());

		Assert.Null(ServerHelper.Reply<string>(done => MessageCreator._UnlockCardReward((error, card) => done(error), (int)CardRarity.RARE, 2)));
		Assert.Null(ServerHelper.Reply<string>(done => MessageCreator._UnlockCardReward((error, card) => done(error), (int)CardRarity.RARE, 3)));
		// After two rare unlocks the uncommon one is refused for lack of influence, and the
		// account is left with none.
		Assert.Equal("Not enough influence", ServerHelper.Reply<string>(done => MessageCreator._UnlockCardReward((error, card) => done(error), (int)CardRarity.UNCOMMON, 4)));
		Assert.Equal(0, ServerHelper.Reply<int>(done => MessageCreator._GetInfluence((error, influence) => done(influence))));
	}
}
