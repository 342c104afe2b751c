/*
 * Main menu state that opens the other top-level screens. Back becomes a layered exit: it closes
 * the news view, ends an offline session, or asks before logging out.
 */
using UnityEngine;

public class MainMenu : State {
	
	public bool showingPlayMenu = false;
	
	public MainMenu ()
	{
		state = STATES.MainMenu;
	}

	protected override void Trigger_PlayMenuScreen()
	{
		StateMachine.ChangeState(STATES.PlayMenu);
	}

	protected override void Trigger_DeckManager()
	{
		StateMachine.ChangeState(STATES.DeckManagement);
	}

	protected override void Trigger_AccountManager()
	{
		StateMachine.ChangeState(STATES.AccountManagement);
	}

	protected override void Trigger_Options()
	{
		StateMachine.ChangeState(STATES.OptionsScreen);
	}

	protected override void Trigger_ShopScreen()
	{
		StateMachine.ChangeState(STATES.ShopScreen);
	}

	protected override void Trigger_LinksMenu()
	{
		StateMachine.ChangeState(STATES.LinksMenu);
	}

	protected override void Trigger_Back()
	{
		SinglePlayerGame.ResetState();
		MainMenuManager mainMenu = GameObject.FindObjectOfType(typeof(MainMenuManager)) as MainMenuManager;
		// When the news view is open, Back only hides it and does nothing else.
		if (mainMenu.NewsView.Visible)
		{
			mainMenu.NewsView.Hide();
			return;
		}
		// An offline session ends at once without a prompt. Session and XP data are reset and
		// connections re-enabled before returning to login.
		if (SinglePlayerGame.offlineGame == true)
		{
			ConnectionManager.ResetSession();
			XPManager.CleanXPManager();
			ConnectionManager.Instance.disableConnections = false;
			StateMachine.ChangeState(STATES.LoginScreen);
			return;
		}
		
		SimplePopup popup = SimplePopup._PopupSmall();
		// Online players get a confirmation popup, and their answer arrives in
		// HandleLogOutConfirmation.
		popup.Initialize(HandleLogOutConfirmation, string.Empty, Translations.GetString(1787), true, -40f, true, true, false, true);
	}

	protected override void Trigger_LanguageMenu()
	{
		StateMachine.ChangeState(STATES.LanguageMenu);
	}

	private void HandleLogOutConfirmation(bool logout)
	{
		// Declining the popup leaves everything unchanged.
		if (!logout)
		{
			return;
		}
		// A player with a saved password is logged out and goes back to login. Without one, the
		// player stays logged in and is sent to register so the account is not lost.
		if (SaveManager.GetPasswordSet())
		{
			ConnectionManager.ResetSession();
			XPManager.CleanXPManager();
			SaveManager.LoggedOut = true;
			StateMachine.ChangeState(STATES.LoginScreen);
			// The friends overlay is deleted after the change to the login screen.
			FriendsOverlay.DeleteFriendOverlay();
		}
		else
		{
			StateMachine.ChangeState(STATES.RegisterScreen);
		}	
	}
}
