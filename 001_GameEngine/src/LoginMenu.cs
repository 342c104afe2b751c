using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The login form: account and password, remember me, and the ways on from there. A remembered
/// player who did not log out is logged in at once.
/// </summary>
public class LoginMenu : MonoBehaviour
{
	[SerializeField]
	private UITextField _textFieldAccount;
	[SerializeField]
	private UITextField _textFieldPassword;
	[SerializeField]
	private UIStateToggleBtn _toggleRememberMe;

	private void Start()
	{
		string account = SaveManager.GetLoginAccount();
		string password = SaveManager.GetLoginPassword();
		_textFieldAccount.Text = account;
		_textFieldPassword.Text = password;
		_toggleRememberMe.SetToggleState(SaveManager.GetLoginRememberMe() ? 1 : 0);
		if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password) && SaveManager.GetLoginRememberMe() && !SaveManager.LoggedOut)
			Login();
	}

	public void Login()
	{
		Handler.Login(_textFieldAccount.Text, _textFieldPassword.Text, _toggleRememberMe.StateNum == 1);
	}

	public void Recover()
	{
		Handler.Recover(_textFieldAccount.Text);
	}

	public void FacebookLogin()
	{
		Handler.FacebookLogin();
	}

	private static LoginHandler Handler
	{
		get { return FindObjectOfType<LoginHandler>(); }
	}

	/// <summary>
	/// Plays without the server: single-player games with the fixed decks.
	/// </summary>
	public static void StartOfflineMode()
	{
		ConnectionManager.Instance.disableConnections = true;
		SinglePlayerGame.ResetState();
		SinglePlayerGame.offlineGame = true;
		List<DeckData> decks = new List<DeckData>();
		for (int deckId = 1; deckId <= 4; deckId++)
		{
			int heroId;
			DeckData deck = new DeckData { id = deckId, heroId = 0 };
			foreach (Deck.CardInfo info in CardManager.GetDeck(deckId, out heroId))
			{
				CardCountData count = deck.cards.Find(c => c.cardClass == info.CardClass);
				if (count == null)
					deck.cards.Add(new CardCountData(info.CardClass, 1));
				else
					count.count++;
			}
			deck.heroId = heroId;
			decks.Add(deck);
		}
		CardStorage.Instance.InitializeCards(new List<CardCountData>(), decks);
		StateMachine.Trigger(SM_EVENTS.Default);
	}
}
