/*
 * Maps each STATES value that has a screen to a new instance of its State subclass. Some class
 * names differ from their value, such as OptionsScreen to Options and RegisterScreen to Register.
 */
using System;
using UnityEngine;

public class States {
    /// <summary>
    /// Each call builds a fresh object, so instance fields like DeckManagement's page numbers start
    /// at their defaults. Any value without a case, including STATES.Null, throws an exception
    /// naming the value.
    /// </summary>
    public static State CreateState(STATES currentState)
    {
	    switch (currentState)
	    {
			case STATES.Splash:
				return new Splash();			
		case STATES.LoadingScreen:
				return new LoadingScreen();
			case STATES.LoginScreen:
				return new LoginScreen();
			case STATES.MainMenu:
				return new MainMenu();
			case STATES.OptionsScreen:
				return new Options();
			case STATES.HelpMenu:
				return new HelpMenu();
			case STATES.AccountManagement:
				return new AccountManagement();
			case STATES.SinglePlayerLobby:
				return new SinglePlayerLobby();
			case STATES.Leaderboard:
				return new Leaderboard();
			case STATES.ShopScreen:
				return new ShopScreen();
			case STATES.MainGame:
				return new MainGame();
			case STATES.DeckManagement:
				return new DeckManagement();
			case STATES.DeckSelection:
				return new DeckSelectionState();
			case STATES.FriendMatch:
				return new FriendMatch();
			case STATES.PlayMenu:
				return new PlayMenuState();
			case STATES.Tutorial:
				return new Tutorial();
			case STATES.LinksMenu:
				return new LinksMenu();
			case STATES.LanguageMenu:
				return new LanguageMenu();
		case STATES.RegisterScreen:
				return new Register();
		case STATES.QuestsMenu:
			    return new QuestsScreen();
			default:
				throw new Exception("error: no such scene" + currentState.ToString());
	}
	}
}
