/*
 * Tests account handling in the game client against a local Server. Each test class starts that
 * server in a field initializer, and xUnit makes a new instance for every test, so each test gets
 * its own server, which Dispose stops. The first test follows a new player from the tutorial
 * through a rename, registering a password on the same account, logging out and logging in again.
 * LoginReplyTests checks the feedback shown when a login is refused, including after the server is
 * stopped. ValidationTests calls the form checks directly.
 */
using System;
using GameServer;
using UnityEngine;
using Xunit;

public class AccountTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	[Fact]
	public void ANewPlayerRenamesRegistersTheAccountInUseLogsOutAndLogsInAgain()
	{
		// A first login with the last argument true lands in the tutorial. The starting deck's
		// hero is class 62, and the pool also holds copies of it.
		AccountHelper.ToLoginScreen();
		AccountHelper.LogIn("bob", "secret1", true);
		Assert.Equal(STATES.Tutorial, StateMachine.currentState);
		Assert.True(MainSupport.IsLoggedIn());
		Assert.Equal(62, CardStorage.Instance.GetDeckList()[0].heroId);
		Assert.True(CardStorage.Instance.GetCardCountFromPool(62) > 0);

		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		HostHelper.Expect(STATES.AccountManagement, "AccountManager");
		HostHelper.Do("send TextFieldUserName Type bobby");
		HostHelper.Do("send AccountMenu SaveUserName");
		HostHelper.Expect(STATES.MainMenu, "Back");
		// These values are kept so that the checks after registering can show that the user id and
		// the influence balance carry over unchanged.
		int userId = MainSupport.UserId;
		int influence = ShopTests.Influence();
		HostHelper.Do("Back");
		// Without a password set here the player stays logged in and registers the account.
		HostHelper.Expect(STATES.RegisterScreen, "send SimplePopup Yes");
		// The register screen starts out holding the nick set by the rename, and the name typed
		// next replaces it.
		Assert.Equal("bobby", GameObject.Find("_textFieldAccountName").GetComponent<UITextField>().Text);

		HostHelper.Do("send _textFieldAccountName Type carol");
		HostHelper.Do("send _textFieldPassword Type pw123");
		HostHelper.Do("send _textFieldPasswordVerify Type pw123");
		HostHelper.Do("send LoginHandler Register", 3f);
		Assert.Equal(STATES.MainMenu, StateMachine.currentState);
		// Registering keeps the same user id and influence, but the nick becomes the name typed on
		// the register screen.
		Assert.True(SaveManager.GetPasswordSet());
		Assert.Equal(userId, MainSupport.UserId);
		Assert.Equal("carol", MainSupport.PlayerNick);
		Assert.Equal(influence, ShopTests.Influence());

		// The main menu first reminds the player to add an e-mail address.
		HostHelper.Do("send SimplePopup Yes");
		// Going back from the main menu and confirming the popup logs the player out.
		HostHelper.Do("Back");
		HostHelper.Expect(STATES.LoginScreen, "send SimplePopup Yes");
		Assert.False(MainSupport.IsLoggedIn());

		// On another install: the old password is refused, and the new one is known as set.
		AccountHelper.ToLoginScreen();
		// The password used before registering is no longer accepted.
		AccountHelper.LogIn("carol", "secret1", false);
		Assert.False(MainSupport.IsLoggedIn());
		Host.GameHost.Run(3f);
		AccountHelper.LogIn("carol", "pw123", false);
		Assert.Equal(userId, MainSupport.UserId);
		Assert.True(SaveManager.GetPasswordSet());
		Assert.Empty(Engine.Exceptions);
	}
}

public class LoginReplyTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	private static string Feedback()
	{
		return UnityEngine.Object.FindObjectOfType<LoaderIcon>().feedback;
	}

	[Fact]
	public void AnEmptyOrWrongPasswordAFailedFacebookLoginAndALostServerAreRefused()
	{
		AccountHelper.ToLoginScreen();
		LoginHandler handler = UnityEngine.Object.FindObjectOfType<LoginHandler>();
		// This is asserted without running the host, so the refusal of an empty password must
		// already show by the time Login returns.
		handler.Login("dave", string.Empty, false);
		Assert.Equal(Translations.GetString(1778), Feedback());
		Host.GameHost.Run(3f);

		// This registers the account straight through MessageCreator, so the next login has an
		// existing name but a wrong password. The callback requires that no error comes back.
		MessageCreator._Register((error, account) => Assert.Null(error), "dave", "pw1");
		Host.GameHost.Run(1f);
		handler.Login("dave", "wrong", false);
		Host.GameHost.Run(1f);
		Assert.Equal(Translations.GetString(1046), Feedback());
		Assert.False(MainSupport.IsLoggedIn());
		Host.GameHost.Run(3f);

		handler.FacebookLogin();
		Assert.Equal(Translations.GetString(1757), Feedback());
		Host.GameHost.Run(4f);

		server.Stop();
		// After the stop and the session reset, the next login has no server to reach, and its
		// feedback must be the connection error.
		ConnectionManager.ResetSession();
		handler.Login("dave", "pw1", false);
		Host.GameHost.Run(1f);
		Assert.Equal(ConnectionManager.ConnectionFailedError, Feedback());
		Assert.Equal(STATES.LoginScreen, StateMachine.currentState);
	}
}

public class ValidationTests
{
	[Fact]
	public void NamesAndAddressesFollowTheFormRules()
	{
		// Worked limits: user names of 3 and 15 letters pass, while 2 and 16 fail, and a hyphen
		// fails. An address without a dot after the @ fails, and so does one with a space. An
		// underscore and a digit pass the character check.
		Assert.True(Validation._EmailFormat("ann@mail.example"));
		Assert.False(Validation._EmailFormat("ann@mail"));
		Assert.False(Validation._EmailFormat("ann mail@x.example"));
		Assert.True(Validation._UserNameFormat("abc"));
		Assert.False(Validation._UserNameFormat("ab"));
		Assert.True(Validation._UserNameFormat("abcdefghijklmno"));
		Assert.False(Validation._UserNameFormat("abcdefghijklmnop"));
		Assert.False(Validation._UserNameFormat("ab-cd"));
		Assert.True(Validation._UserNameFormatInvalidCharacters("a_1"));
	}
}
