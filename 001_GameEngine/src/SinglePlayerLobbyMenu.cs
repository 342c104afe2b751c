using UnityEngine;

/// <summary>
/// The single-player lobby's screen: the opponents the player may take on, one of which the
/// player chooses before choosing a deck.
/// </summary>
public class SinglePlayerLobbyMenu : MonoBehaviour
{
	private void Start()
	{
		SinglePlayerGame game = SinglePlayerGame.Instance;
		game.CreateScenarios(XPManager.Instance.currentLevel);
		for (int i = 0; i < game.currentScenarios.Length; i++)
		{
			EnemyScenario enemy = game.currentScenarios[i];
			Debug.Log(i + ": " + Translations.GetString(enemy.hero.NameKey) + " level " + enemy.level + ", " + enemy.starRating + " stars, " + enemy.GetScenarioName());
		}
	}

	/// <summary>
	/// The player takes on the opponent in that place of the list.
	/// </summary>
	public void Choose(int index)
	{
		SinglePlayerGame.Instance.chosenEnemy = SinglePlayerGame.Instance.currentScenarios[index];
		SinglePlayerGame.gameStarted = true;
		StateMachine.Trigger(SM_EVENTS.AIOpponentSelected);
	}
}
