/*
 * In-game state. Back drives the game menu, and ending or leaving a match releases the game, its
 * controllers and card caches before the state changes.
 */
using GarbeRio.GameEngine;

public class MainGame : State 
{
	public MainGame()
	{
		state = STATES.MainGame;
		asyncLoadingRequired = true;
		_allowBattle = false;
	}

	protected override void Trigger_Back()
	{
		// After game over, Back toggles the menu; during play it acts as a click on the menu
		// button.
		if (Game.Instance.IsGameOver)
			MainGameUIController.Instance.ToggleMenu();
		else
		MainGameUIController.Instance.MenuClick();
	}

	
	protected override void Trigger_GameOver()
	{
		TutorialManager.GameStarted = false;
		StateMachine.ChangeState(STATES.PlayMenu);
		Ads.Instance.PrepareToShowAd();
	}

	protected override void Trigger_OfflineGame()
	{
		TutorialManager.GameStarted = false;
		StateMachine.ChangeState(STATES.SinglePlayerLobby);
		Ads.Instance.PrepareToShowAd();
	}

	protected override void Trigger_TutorialGame()
	{
		if (Game.Instance != null)
			Game.Release();
		MainGameUIController.Release();
		TutorialUIController.Release();
		PlayController.Release();
		CardToPrefab.ReleaseCaches();
			
		TutorialManager.GameStarted = false;
		
		// A finished tutorial goes back to the tutorial screen. One started from a menu resets
		// progress to UNDONE and returns to the help menu, and any other goes on to the tutorial.
		if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.DONE)
		{
			TutorialManager.startedFromMenu = false;
			StateMachine.ChangeState(STATES.Tutorial);
			return;
		}
		if (TutorialManager.startedFromMenu)
		{
			TutorialManager.startedFromMenu = false;
			TutorialManager.Instance.CurrentTutorial = TutorialManager.TutorialProgress.UNDONE;
			StateMachine.ChangeState(STATES.HelpMenu);
			return;
		}
		StateMachine.ChangeState(STATES.Tutorial);
	}

	protected override void Trigger_OnExit()
	{
		// Records whether a match was running before releasing it, so the friend-match handler
		// release and the MATCH_END quest trigger happen only after an actual match.
		bool gameExisted = false;
		if (Game.Instance != null)
		{
			Game.Release();
			gameExisted = true;
		}
		TutorialManager.GameStarted = false;
		MainGameUIController.Release();
		PlayController.Release();
		CardToPrefab.ReleaseCaches();
		if (gameExisted)
		{
			FriendsOverlay.Instance.ReleaseFriendMatchHandler();
			QuestManager.Instance.Trigger(QuestManager.Triggers.MATCH_END, new object[0]);
		}
	}
}
