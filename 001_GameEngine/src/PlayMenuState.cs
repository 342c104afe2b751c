/*
 * Play menu state that opens the game modes, leaderboards, help, quests, friend match and shop. On
 * entry it shows an ad if needed.
 */
using GarbeRio.GameEngine;

public class PlayMenuState : State 
{
	public PlayMenuState()
	{
		state = STATES.PlayMenu;
		// Each new play menu object clears the friendly-match flag, so a friend match does not
		// stay marked as started.
		FriendMatch.friendlyMatchStarted = false;
	}

	protected override void Trigger_OnlineAIGame()
	{
		GridTest.StartOfflineGame(true);
	}

	protected override void Trigger_QuickChallenge()
	{
		DeckSelection.Show(null, Translations.GetString(1144));
	}
	
	protected override void Trigger_OfflineGame()
	{
		StateMachine.ChangeState(STATES.SinglePlayerLobby);
	}

	protected override void Trigger_Leaderboards()
	{
		StateMachine.ChangeState(STATES.Leaderboard);
	}

	protected override void Trigger_HelpMenu()
	{
		StateMachine.ChangeState(STATES.HelpMenu);
	}
	
	protected override void Trigger_Back()
	{
		// Enables battles on this object before returning to the main menu.
		_allowBattle = true;
		StateMachine.ChangeState(STATES.MainMenu);
	}

	protected override void Trigger_FriendMatch()
	{
		StateMachine.ChangeState(STATES.FriendMatch);
	}

	protected override void Trigger_ShopScreenInfluence()
	{
		// ChangeState must run first, because the sub-state is set on the ShopScreen object it has
		// just made current.
		StateMachine.ChangeState(STATES.ShopScreen);
		ShopScreen shopScreen = StateMachine.currentStateObject as ShopScreen;
		shopScreen.InitWithSubstate = Shop.SUB_STATE.INFLUENCE;
	}

	protected override void Trigger_TutorialScreen()
	{
		TutorialUIController.Release();
		StateMachine.ChangeState(STATES.Tutorial);
	}

	protected override void Trigger_QuestsMenu()
	{
		StateMachine.ChangeState(STATES.QuestsMenu);
	}

	protected override void Trigger_OnEnter()
	{
		Ads.Instance.ShowAdIfNeeded();
	}
}
