/*
 * Plays a full match for two players on one machine through MatchHelper, taking turns until
 * GameOverEvent names a winner or 200 turns pass. It then checks that at least one fight happened
 * and that the game ended by conquest or domination.
 */
using GarbeRio.GameEngine;
using Xunit;

public class HotseatMatchTests
{
	[Fact]
	public void TwoPlayersPlayAMatchToAWinner()
	{
		TestSetup.LoadCards();
		Game game = MatchHelper.NewHotseatGame(7);
		Player.PLAYER_ID? winner = null;
		Game.VictoryType? victory = null;
		int fights = 0;
		game.GameOverEvent += (id, type, gameType) => { winner = id; victory = type; };
		game.PlayController.FightOverEvent += () => fights++;

		game.InitGame();
		Assert.Equal(7, game.PlayerWithID(Player.PLAYER_ID.P1).HandSize);
		for (int turn = 0; turn < 200 && winner == null; turn++)
			MatchHelper.PlayTurn(game);

		Assert.NotNull(winner);
		Assert.True(game.IsGameOver);
		Assert.True(fights > 0);
		Assert.Contains(victory, new Game.VictoryType?[] { Game.VictoryType.Conquer, Game.VictoryType.Domination });
	}
}
