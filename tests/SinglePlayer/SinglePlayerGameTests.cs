/*
 * Plays a whole single-player scenario without the menus. StartScenarioGame clears the static
 * managers and singletons and stores one deck. It then chooses the enemy scenario and wires a
 * LOCAL_AI game by hand, attaching both players and the play controller before InitGrid and
 * InitGame run. The test alternates P1 turns with full AI turns until GameOverEvent names a
 * winner. The AI opponent tests reuse the same helper.
 */
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using Xunit;

public class SinglePlayerGameTests
{
	const Player.PLAYER_ID P1 = Player.PLAYER_ID.P1, P2 = Player.PLAYER_ID.P2;

	/// <summary>
	/// A scenario game set up as GridTest.StartOfflineGame and its InitLocalGame set it up.
	/// </summary>
	public static Game StartScenarioGame(int enemyHero, int enemyLevel)
	{
		// Releasing the shared instances first keeps a previous test's game, controller, XP and
		// single-player state out of this one.
		TestSetup.LoadCards();
		Game.Release();
		PlayController.Release();
		MainSupport.Clear();
		XPManager.CleanXPManager();
		SinglePlayerGame.ResetState();
		int heroId;
		DeckData deck = new DeckData { heroId = 62 };
		// Each card listed for deck 1 is added once.
		foreach (Deck.CardInfo info in CardManager.GetDeck(1, out heroId))
			deck.cards.Add(new CardCountData(info.CardClass, 1));
		CardStorage.Instance.InitializeCards(new List<CardCountData>(), new List<DeckData> { deck });
		SinglePlayerGame.Instance.chosenEnemy = new EnemyScenario(EnemyScenario.ScenarioType.Bridge, CardManager.GetCopyOfCard(enemyHero) as Hero,
			enemyLevel, SinglePlayerGame.GetStarRatingForLevel(enemyLevel), 0);
		SinglePlayerGame.gameStarted = true;

		Game offline = new Game(null, null, Game.GameType.LOCAL_AI);
		PlayController play = new PlayController(offline);
		Player p1 = new Player(P1, offline, play);
		AIOpponent p2 = new AIOpponent(P2, offline, play);
		// Deck 0 is the single deck stored above, expanded into one CardInfo per copy counted.
		DeckData playerDeck = CardStorage.Instance.GetDeck(0);
		p1.SetHeroCardWithClass(playerDeck.heroId);
		List<Deck.CardInfo> cardInfos = new List<Deck.CardInfo>();
		foreach (CardCountData cardCount in playerDeck.cards)
			for (int i = 0; i < cardCount.count; i++)
				cardInfos.Add(new Deck.CardInfo(cardCount.cardClass));
		p1.InitDeck(cardInfos);
		EnemyScenario chosenEnemy = SinglePlayerGame.Instance.chosenEnemy;
		p2.SetLevel(chosenEnemy.level);
		p2.SetHeroCardWithClass(chosenEnemy.hero.CardClass);
		// The AI's deck depends on the enemy hero and on the star rating worked out from the enemy
		// level.
		p2.InitDeck(CardManager.GetSingleplayerAIDeck(chosenEnemy.hero.CardClass, chosenEnemy.starRating));
		offline.SetPlayerForID(p1, P1);
		offline.SetPlayerForID(p2, P2);
		offline.LocalPlayerID = P1;
		offline.PlayController = play;
		offline.InitGrid(SinglePlayerGame.GetLayout());
		offline.InitGame();
		return offline;
	}

	[Fact]
	public void TheAIPlaysItsTurnsUntilTheScenarioHasAWinner()
	{
		Game game = StartScenarioGame(47, 12);
		Player.PLAYER_ID? winner = null;
		game.GameOverEvent += (id, victory, type) => winner = id;
		int aiDeploys = 0;
		game.PlayController.CreatureDeployed += (id, card) => { if (id == P2) aiDeploys++; };

		// At most 200 turns; the loop ends as soon as the game-over handler sets a winner.
		for (int turn = 0; turn < 200 && winner == null; turn++)
		{
			if (game.PlayerIDWithTurn == P1)
			{
				MatchHelper.PlayTurn(game);
				continue;
			}
			AIOpponent.Instance.BeginTurn();
			// MakeMove does not end the turn itself, so it is called until it returns true and the
			// turn is then ended explicitly for P2.
			while (!AIOpponent.Instance.MakeMove()) { }
			game.PlayController.EndTurn(P2);
		}
		// After SetResult, gameWon must match the winner and no XP gain may be recorded.
		SinglePlayerGame.Instance.SetResult(winner == P1, false);

		Assert.NotNull(winner);
		Assert.True(aiDeploys > 0);
		Assert.Equal(winner == P1, SinglePlayerGame.Instance.gameWon);
		Assert.Null(XPManager.Instance.XPGained);
	}
}
