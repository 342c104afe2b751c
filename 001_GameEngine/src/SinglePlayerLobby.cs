/*
 * Single-player lobby state. It starts offline games, shows deck selection once an AI opponent is
 * chosen, opens the shop on its influence page or the tutorial, and shows an ad if needed on
 * entry.
 */
using GarbeRio.GameEngine;

public class SinglePlayerLobby : State 
{
	public SinglePlayerLobby()
	{
		state = STATES.SinglePlayerLobby;
		asyncLoadingRequired = true;
	}
	
	protected override void Trigger_Back()
	{
		// Back always leads to the help menu, not to the previous state.
		StateMachine.ChangeState(STATES.HelpMenu);
	}

	protected override void Trigger_AIOpponentSelected()
	{
		DeckSelection.Show(null, Translations.GetString(1149));
	}

	protected override void Trigger_OnlineAIGame()
	{
		GridTest.StartOfflineGame(true);
	}

	protected override void Trigger_OfflineGame()
	{
		GridTest.StartOfflineGame(false);
	}

	protected override void Trigger_ShopScreenInfluence()
	{
		StateMachine.ChangeState(STATES.ShopScreen);
		ShopScreen shopScreen = StateMachine.currentStateObject as ShopScreen;
		shopScreen.InitWithSubstate = Shop.SUB_STATE.INFLUENCE;
	}

	protected override void Trigger_TutorialScreen()
	{
		TutorialUIController.Release();
		StateMachine.ChangeState(STATES.Tutorial);
	}

	protected override void Trigger_OnEnter()
	{
		Ads.Instance.ShowAdIfNeeded();
	}
}
