/// <summary>
/// The screens of the game; each has a State made by States.CreateState and a level of the same
/// name.
/// </summary>
public enum STATES
{
	Null,
	Splash,
	LoadingScreen,
	LoginScreen,
	RegisterScreen,
	MainMenu,
	PlayMenu,
	OptionsScreen,
	LanguageMenu,
	HelpMenu,
	LinksMenu,
	AccountManagement,
	Leaderboard,
	QuestsMenu,
	SinglePlayerLobby,
	DeckSelection,
	DeckManagement,
	ShopScreen,
	FriendMatch,
	Tutorial,
	MainGame
}
