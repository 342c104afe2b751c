// Prime31 Facebook stand-in: sign-in. No session opens here, so every login fails.
public static class FacebookCombo
{
	public static void init()
	{
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		FacebookManager.LoginFailed("Facebook is not available on this machine");
	}

	public static void logout()
	{
	}
}
