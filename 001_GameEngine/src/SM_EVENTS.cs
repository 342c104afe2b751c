/// <summary>
/// What a screen tells the state machine; each reaches the current state's Trigger_ handler of
/// the same name.
/// </summary>
public enum SM_EVENTS
{
	Null,
	Default,
	Back,
	OnEnter,
	OnExit,
	Yes,
	No,
	PlayMenuScreen,
	Options,
	LanguageMenu,
	HelpMenu,
	LinksMenu,
	AccountManager,
	Leaderboards,
	QuestsMenu,
	Statistics,
	DeckManager,
	CreateNewDeck,
	EditDeck,
	DeleteDeck,
	SymbolSelected,
	ShopScreen,
	ShopScreenInfluence,
	OfflineGame,
	AIOpponentSelected,
	OnlineGame,
	OnlineAIGame,
	StartOnlineGame,
	QuickChallenge,
	FriendMatch,
	CreateGame,
	JoinGame,
	ObserveGame,
	GameOver,
	TutorialScreen,
	TutorialGame,
	TutorialExit
}
