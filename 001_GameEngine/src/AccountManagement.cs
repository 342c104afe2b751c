/*
 * Account management state. Back returns to the previous state, or to the login screen when there
 * is none.
 */
using UnityEngine;

public class AccountManagement : State {
	
	public AccountManagement()
	{
		state = STATES.AccountManagement;
	}
	
	protected override void Trigger_Back()
	{
		if (StateMachine.PreviousState == STATES.Null)
		{
			StateMachine.ChangeState(STATES.LoginScreen);
		}
		else
		{
			StateMachine.ChangeState(StateMachine.PreviousState);
		}
	}
}
