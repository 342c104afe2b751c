/*
 * Friend match state whose static flags are shared with other states. They record whether a
 * friendly match was started and whether the player is joining rather than creating one.
 */
using GarbeRio.GameEngine;

public class FriendMatch : State 
{
	public static bool friendlyMatchStarted;
	public static bool joining;
	public static int joinCode;
	
	public FriendMatch()
	{
		state = STATES.FriendMatch;
		_allowBattle = true;
	}
	
	/// <summary>
	/// Clears the two flags but leaves joinCode as it was.
	/// </summary>
	public static void Reset()
	{
		friendlyMatchStarted = false;
		joining = false;
	}
	
	protected override void Trigger_Back()
	{
		friendlyMatchStarted = false;
		StateMachine.ChangeToPreviousState();
	}
	
	protected override void Trigger_CreateGame()
	{
		joining = false;
		friendlyMatchStarted = true;
	}
	
	protected override void Trigger_JoinGame()
	{
		joining = true;
		friendlyMatchStarted = true;
	}
}
