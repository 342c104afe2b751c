using System;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The tutorial screen: it offers the next tutorial game, or any of them when it was opened from
/// the help menu, and starts the one chosen against the tutorial's opponent.
/// </summary>
public class TutorialScreen : MonoBehaviour
{
	private void Start()
	{
		if (StateMachine.PreviousState == STATES.HelpMenu)
			TutorialManager.startedFromMenu = true;
		Debug.Log("Tutorial screen: " + TutorialManager.Instance.CurrentTutorial);
	}

	/// <summary>
	/// Starts the named tutorial game, or without a name the current one, or the next not yet
	/// done; the first one again when all are done.
	/// </summary>
	public void Play(string tutorial)
	{
		TutorialManager manager = TutorialManager.Instance;
		TutorialScenario.TutorialScenarioType scenario;
		if (!Enum.TryParse(tutorial ?? manager.CurrentTutorial.ToString(), out scenario)
			&& !Enum.TryParse(manager.GetNextIncompleteTutorial().ToString(), out scenario))
			scenario = TutorialScenario.TutorialScenarioType.RULES_1;

		manager.CurrentTutorial = (TutorialManager.TutorialProgress)Enum.Parse(typeof(TutorialManager.TutorialProgress), scenario.ToString());
		manager.chosenEnemy = new TutorialScenario(scenario, CardManager.GetCopyOfCard(79) as Hero);
		TutorialManager.GameStarted = true;
		TutorialUIController.Release();
		// The rules games and the first game against the AI give the player a tutorial deck;
		// the last one is played with the player's own deck.
		int deckSlot = scenario == TutorialScenario.TutorialScenarioType.AI_CUSTOM ? 4 : 1;
		GridTest.StartTutorialGame(deckSlot, deckSlot);
	}
}
