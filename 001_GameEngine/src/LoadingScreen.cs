/*
 * On entry, starts loading the scene requested in StateMachine.levelToLoadAsynchronously, or
 * reports an error if none was requested. Battles are disallowed.
 */
using UnityEngine;
using System.Threading;

public class LoadingScreen : State 
{
	public LoadingScreen()	{
		state = STATES.LoadingScreen;
		_allowBattle = false;
	}

	protected override void Trigger_OnEnter()
	{
		if(StateMachine.levelToLoadAsynchronously != STATES.Null){
			Debug.Log("loading "+ StateMachine.levelToLoadAsynchronously);
			// Scenes load by the enum's name, so each scene must match its STATES value. The
			// request is cleared so it is used only once.
			Application.LoadLevelAsync(StateMachine.levelToLoadAsynchronously.ToString());
			StateMachine.levelToLoadAsynchronously = STATES.Null;
			Thread.Sleep(3000);
		}
		else
		{
			DebugSupport.TNE("Error: Dont know what to load!");
		}
	}
}
