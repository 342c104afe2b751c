/// <summary>
/// Gets a player from the start to the login screen, and logged in.
/// </summary>
public static class AccountHelper
{
	/// <summary>
	/// From the start to the login screen of a new install.
	/// </summary>
	public static void ToLoginScreen()
	{
		HostHelper.NewInstall();
		HostHelper.Boot();
		HostHelper.Expect(STATES.Tutorial, "Default");
		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		HostHelper.Expect(STATES.LoginScreen, "Back");
	}

	/// <summary>
	/// Logs in from the login screen; an unknown account is made when the player agrees.
	/// </summary>
	public static void LogIn(string account, string password, bool register)
	{
		HostHelper.Do("send _textFieldAccount Type " + account);
		HostHelper.Do("send _textFieldPassword Type " + password);
		HostHelper.Do("send LoginMenu Login", 1f);
		if (register)
			HostHelper.Do("send SimplePopup Yes", 2f);
	}
}
