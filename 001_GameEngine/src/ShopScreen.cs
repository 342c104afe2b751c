/*
 * Shop state. Back walks up the shop's sub-states and leaves the shop from MAIN, and the tutorial
 * triggers reopen or leave the tutorial. Callers set InitWithSubstate after switching here.
 */
using UnityEngine;
using System;

public class ShopScreen : State 
{
	public Shop.SUB_STATE InitWithSubstate;

	public ShopScreen()
	{
		state = STATES.ShopScreen;
	}

	protected override void Trigger_Back()
	{
		// Most sub-states return to MAIN, but FACTION_SHOP returns to MY_COLLECTION, DECK_VIEW to
		// STARTER_DECKS, and both booster views to BOOSTER. A sub-state with no case reaches the
		// NotImplementedException.
		switch (Shop.Instance.SubState)
		{
		case Shop.SUB_STATE.MAIN:
			Shop.Release();
			// From MAIN, a shop opened from the tutorial turns keyboard input on and goes to the
			// main menu instead of back to the tutorial.
			if (StateMachine.PreviousState == STATES.Tutorial)
			{
				KeyboardInput.allowInput = true;
				StateMachine.ChangeState(STATES.MainMenu);
				return;
			}
			if (StateMachine.PreviousState != STATES.Null)
			{
				StateMachine.ChangeState(StateMachine.PreviousState);
			}
			else
			{
				StateMachine.ChangeState(STATES.MainMenu);
			}
			return;
		case Shop.SUB_STATE.INFLUENCE:
		case Shop.SUB_STATE.BOOSTER:
		case Shop.SUB_STATE.STARTER_DECKS:
		case Shop.SUB_STATE.CARD_SHOP:
		case Shop.SUB_STATE.HERO_SHOP:
		case Shop.SUB_STATE.PLAYSETS:
		case Shop.SUB_STATE.VOUCHERS:
		case Shop.SUB_STATE.SUBSCRIPTION_SHOP:
		case Shop.SUB_STATE.CARD_MARKET:
		case Shop.SUB_STATE.EXTRAS:
			Shop.ChangeSubState(Shop.SUB_STATE.MAIN);
			return;
		case Shop.SUB_STATE.FACTION_SHOP:
			Shop.ChangeSubState(Shop.SUB_STATE.MY_COLLECTION);
			return;
		case Shop.SUB_STATE.DECK_VIEW:
			Shop.ChangeSubState(Shop.SUB_STATE.STARTER_DECKS);
			return;
		case Shop.SUB_STATE.BOOSTER_OPEN:
			Shop.ChangeSubState(Shop.SUB_STATE.BOOSTER);
			return;
		case Shop.SUB_STATE.BOOSTER_LIST:
			Shop.ChangeSubState(Shop.SUB_STATE.BOOSTER);
			return;
		case Shop.SUB_STATE.MY_COLLECTION:
			Shop.ChangeSubState(Shop.SUB_STATE.MAIN);
			return;
		}
		throw new NotImplementedException();
	}

	protected override void Trigger_TutorialScreen()
	{
		TutorialUIController.Release();
		StateMachine.ChangeState(STATES.Tutorial);
	}

	protected override void Trigger_TutorialExit()
	{
		KeyboardInput.allowInput = true;
		TutorialUIController.Release();
		StateMachine.ChangeState(STATES.MainMenu);
	}
}
