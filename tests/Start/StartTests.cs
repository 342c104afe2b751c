/*
 * Drives a freshly installed client through its menu states. Named commands are sent through
 * HostHelper, and StateMachine.currentState is checked after each one. StartTests walks the menus
 * and checks that turning tips off is written to PlayerPrefs.json. StateRuleTests checks that
 * stored login details change the screen Default leads to at boot, and that Back leads to a state
 * that depends on where a screen was reached from.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void AFreshInstallWalksThroughTheMenusAndKeepsItsSettings()
	{
		// NewInstall gives the install folder, which is read at the end for the saved prefs.
		string install = HostHelper.NewInstall();
		HostHelper.Boot();
		Assert.Equal(STATES.Splash, StateMachine.currentState);

		HostHelper.Expect(STATES.Tutorial, "Default");
		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		HostHelper.Expect(STATES.PlayMenu, "PlayMenuScreen");
		HostHelper.Expect(STATES.HelpMenu, "HelpMenu");
		HostHelper.Expect(STATES.PlayMenu, "Back");
		HostHelper.Expect(STATES.MainMenu, "Back");
		HostHelper.Expect(STATES.OptionsScreen, "Options");
		HostHelper.Expect(STATES.MainMenu, "Back");
		HostHelper.Expect(STATES.AccountManagement, "AccountManager");
		HostHelper.Do("send AccountMenu ToggleTips");
		HostHelper.Expect(STATES.MainMenu, "Back");
		HostHelper.Expect(STATES.LinksMenu, "LinksMenu");
		HostHelper.Expect(STATES.MainMenu, "Back");
		Assert.Empty(Engine.Exceptions);

		// Spaces are removed, so the check holds however the JSON is spaced.
		Assert.Contains("\"ShowTips\":\"0\"", File.ReadAllText(Path.Combine(install, "PlayerPrefs.json")).Replace(" ", string.Empty));
		Assert.False(SaveManager.GetShowTips());
	}
}

public class StateRuleTests
{
	[Fact]
	public void TheSplashAndTheLoginScreenFollowWhetherTheInstallIsFresh()
	{
		HostHelper.NewInstall();
		HostHelper.Boot();
		HostHelper.GoTo(STATES.LoginScreen);
		HostHelper.Expect(STATES.Tutorial, "Back");

		// With login details stored, booting again makes Default lead to the login screen instead
		// of the tutorial.
		SaveManager.SetLoginInformation("alice", "secret1");
		HostHelper.Boot();
		HostHelper.Expect(STATES.LoginScreen, "Default");
		bool quit = false;
		System.Action quitting = () => quit = true;
		// Back on the login screen asks whether to quit; the handler records that answering Yes
		// quits the application.
		Application.Quitting += quitting;
		HostHelper.Expect(STATES.LoginScreen, "Back");
		HostHelper.Do("send SimplePopup Yes");
		Application.Quitting -= quitting;
		Assert.True(quit);
	}

	[Fact]
	public void BackReturnsWhereEachStateSays()
	{
		HostHelper.NewInstall();
		HostHelper.Boot();
		HostHelper.GoTo(STATES.LanguageMenu);
		// Back from the language menu goes to Tutorial, and from there to HelpMenu.
		HostHelper.Expect(STATES.Tutorial, "Back");
		HostHelper.Expect(STATES.HelpMenu, "Back");
		HostHelper.Expect(STATES.SinglePlayerLobby, "OfflineGame");
		// Back from the lobby returns to HelpMenu, where it was opened from.
		HostHelper.Expect(STATES.HelpMenu, "Back");
		HostHelper.Expect(STATES.PlayMenu, "Back");
		HostHelper.Expect(STATES.QuestsMenu, "QuestsMenu");
		HostHelper.Expect(STATES.PlayMenu, "Back");
	}
}
