using System;
using System.IO;
using Host;
using Xunit;

/// <summary>
/// Runs the program as its start does, on a new install's saved-data folder.
/// </summary>
public static class HostHelper
{
	public static string NewInstall()
	{
		string folder = Path.Combine(Path.GetTempPath(), "garberio-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		return folder;
	}

	/// <summary>
	/// A new run of the program: the game's static state of an earlier test goes too, as it
	/// would with a new process.
	/// </summary>
	public static void Boot()
	{
		ConnectionManager.ResetSession();
		SinglePlayerGame.ResetState();
		SinglePlayerGame.offlineGame = true;
		XPManager.CleanXPManager();
		TutorialManager.Release();
		TutorialUIController.Release();
		GarbeRio.GameEngine.Game.Release();
		GarbeRio.GameEngine.PlayController.Release();
		FriendMatch.Reset();
		GameHost.Start();
		GameHost.Run(0.5f);
	}

	/// <summary>
	/// A typed command, then the frames that let it take effect.
	/// </summary>
	public static void Do(string command, float seconds = 0.5f)
	{
		GameHost.Command(command);
		GameHost.Run(seconds);
	}

	/// <summary>
	/// Straight to a screen, as a screen's own code changes the state.
	/// </summary>
	public static void GoTo(STATES state)
	{
		StateMachine.ChangeState(state);
		GameHost.Run(0.5f);
	}

	public static void Expect(STATES state, string command, float seconds = 0.5f)
	{
		Do(command, seconds);
		Assert.Equal(state, StateMachine.currentState);
	}
}
