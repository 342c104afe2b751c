/*
 * Splash state that starts ads when constructed. It then sends a fresh install to the tutorial and
 * everyone else to login.
 */
using UnityEngine;
using GarbeRio.GameEngine;

public class Splash : State 
{
	public Splash()
	{
		state = STATES.Splash;
		_allowBattle = false;
		Ads.Instance.Start(false);
	}

	protected override void Trigger_Default()
	{
		StateMachine.ChangeState(SaveManager.IsFreshInstall() == true ? STATES.Tutorial : STATES.LoginScreen);
	}
}
