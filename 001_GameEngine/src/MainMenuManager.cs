/*
 * Sets up the main menu at scene start: it lays out the buttons, enables or disables them, and
 * picks a one-time popup based on offline mode and the saved account state. Static flags on
 * MainSupport keep each popup to one showing while the app runs, and saved settings let the player
 * turn off the email and register reminders. Whether the play submenu is open is kept on the
 * MainMenu state object, so Start reopens it when the menu comes back.
 */
#region Using Declarations
using UnityEngine;
#endregion

public class MainMenuManager : MonoBehaviour
{
	public UIPanelManager panelManager;
	public GameObject gamesloadDialogPrefab;
	
	#region Data
	
	[SerializeField]
	private UIButton _playButton;
	[SerializeField]
	private UIButton _optionsButton;
	[SerializeField]
	private UIButton _deckManagerButton;
	[SerializeField]
	private UIButton _newsButton;
	[SerializeField]
	private UIButton _shopButton;
	[SerializeField]
	private UIButton _loginButton;
	[SerializeField]
	private UIButton _registerButton;		
	[SerializeField]
	private NewsView _newsView;
	[SerializeField]
	private UIButton _kickstarterButton;
	
	public NewsView NewsView
	{
		get { return _newsView; }	
	}
	#endregion
	
	private void Start()
	{
		// The news, shop and deck manager buttons are set in one row at y -4, 8 units apart.
		_newsButton.transform.localPosition = new Vector3( -8f, -4f, 0f );
		_shopButton.transform.localPosition = new Vector3( 0f, -4f, 0f );
		_deckManagerButton.transform.localPosition = new Vector3( 8f, -4f, 0f );
		
		if (SinglePlayerGame.offlineGame)
		{
			// Offline play leaves only play and options usable, and hides registration.
			ExtensionMethods.FindByName(transform, "RegisterButton").gameObject.SetActive(false);
			Debug.Log("Offline");

			// The static flag means the offline notice is shown once per run, not on every return
			// to the menu.
			if (!MainSupport.offlinePopupShown) 
			{
				MainSupport.offlinePopupShown = true;

				string message = Translations.GetString(1790);

				// A fresh install adds a second translated line to the same popup.
				if (SaveManager.IsFreshInstall())
				{
					message += "\n" + Translations.GetString(1791);
				}

				SimplePopup._PopupSmall().Initialize(Translations.GetString(1164), message, true, -40f);
			}

			SetMenuItemState(_playButton, true);
			SetMenuItemState(_optionsButton, true);			
			
			SetMenuItemState(_deckManagerButton, false);
			SetMenuItemState(_shopButton, false);
			SetMenuItemState(_newsButton, false);

			if (_loginButton.gameObject.activeInHierarchy)
			{
				// The login button's label is changed only if the button is active in the
				// hierarchy.
				_loginButton.gameObject.GetComponentInChildren<SpriteText>().Text = Translations.GetString(1631);
			}
		}
		else
		{
			// Exactly one of register and login is shown, depending on whether a password has been
			// saved.
			if (!SaveManager.GetPasswordSet())
			{
				_registerButton.gameObject.SetActive(true);
				_loginButton.gameObject.SetActive(false);
			}
			else
			{
				_registerButton.gameObject.SetActive(false);
				_loginButton.gameObject.SetActive(true);
			}
			
			SetMenuItemState(_shopButton, true);			
			
			// The email reminder needs a saved password, an account name that fails the email
			// format check, no earlier showing this run, and the saved reminder setting still on;
			// the register reminder is tried only if this one doesn't apply.
			if (SaveManager.GetPasswordSet() && 
				!Validation._EmailFormat(MainSupport.AccountName) && 
				MainSupport.emailPopupShown == false &&
				SaveManager.GetEmailReminder())
			{
				SimplePopup popup = SimplePopup._PopupSmall();
				string popupMessage = Translations.GetString(1697);
				
				popup.Initialize(PopupDelegate, string.Empty, popupMessage, true, -49f, true, "OK", true, Translations.GetString(1785), true, true);
				popup.ButtonYesText.Text = Translations.GetString(1430);
				
				Vector3 tempVector3 = popup.ButtonNo.transform.localPosition;
				Vector3 tempVector3b = popup.Message.transform.localPosition;
				
				// Moves the No button to x -5 and the message to y 4.3, keeping their other
				// coordinates.
				popup.ButtonNo.transform.localPosition = new Vector3(-5f, tempVector3.y, tempVector3.z);
				popup.Message.transform.localPosition = new Vector3(tempVector3b.x, 4.3f, tempVector3b.z);
				
				MainSupport.emailPopupShown = true;
			}
			else if (!SaveManager.GetPasswordSet() && 
				SaveManager.GetRegisterReminder() && 
				MainSupport.registerPopupShown == false)
			{
				SimplePopup popup = SimplePopup._PopupSmall();
				string popupMessage = Translations.GetString(1786);
				
				popup.Initialize(PopupDelegateRegister, string.Empty, popupMessage, true, -49f, true, "OK", true, Translations.GetString(1785), true, true);
				popup.ButtonYesText.Text = Translations.GetString(1430);
				
				Vector3 tempVector3 = popup.ButtonNo.transform.localPosition;
				Vector3 tempVector3b = popup.Message.transform.localPosition;
				
				popup.ButtonNo.transform.localPosition = new Vector3(-5f, tempVector3.y, tempVector3.z);
				popup.Message.transform.localPosition = new Vector3(tempVector3b.x, 4.3f, tempVector3b.z);
				
				MainSupport.registerPopupShown = true;				
			}
		}
		
		// Login is enabled on both paths, after the offline branch may already have relabelled it.
		SetMenuItemState(_loginButton, true);
		
		// The account age is only requested and logged; nothing is awarded here.
		AwardRetention();
		
		if (StateMachine.CurrentStateObject<MainMenu>().showingPlayMenu)
		{
			ShowPlayMenu();
		}

		// The exit button is removed each time the menu starts.
		GameObject exitGameButton = this.transform.FindChild("Main/ExitGameButton").gameObject;
		GameObject.Destroy(exitGameButton);
	}
	
	private void PopupDelegate(bool result)
	{
		// A false result is treated as "don't remind", and it turns off the saved email reminder
		// so later starts skip this popup.
		if (!result)
		{
			EventReporter.ReportEvent("EMAIL_REMINDER_SCREEN_DONT_REMIND", true, false);
			
			SaveManager.SetEmailReminder(false);
			return;
		}
		else
		{
			EventReporter.ReportEvent("EMAIL_REMINDER_SCREEN_OK", true, false);
		}
	}
	
	private void PopupDelegateRegister(bool result)
	{
		if (!result)
		{
			EventReporter.ReportEvent("REGISTER_REMINDER_SCREEN_DONT_REMIND", true, false);
			
			SaveManager.SetRegisterReminder(false);
			return;
		}
		else
		{
			EventReporter.ReportEvent("EMAIL_REMINDER_SCREEN_OK", true, false);
		}
	}
	
	private void AwardRetention()
	{
		MessageCreator._GetAccountCreatedMessage(AwardRetentionReply);
	}
	
	private void AwardRetentionReply(string error, int creationDate)
	{
		if (error == null)
		{
			Debug.Log("Account created " + creationDate + " days ago.");
		}
		else
		{
			Debug.LogWarning("Could not received account creation date: " + error);
		}
	}

	#region Menu Item State
	
	/// <summary>
	/// Disabling both sets the control state and greys the first SpriteText and PackedSprite under
	/// the button, and enabling sets them back to white.
	/// </summary>
	public static void SetMenuItemState(UIButton item, bool enabled)  {
		// swap colours depending on disabled or enabled		
        item.SetControlState(enabled ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);

        // if its a text object change colours there too
        SpriteText text = item.gameObject.GetComponentInChildren<SpriteText>();
        if (text != null)
           text.SetColor(enabled ? Color.white : Color.gray);

        PackedSprite sprite = item.gameObject.GetComponentInChildren<PackedSprite>();
        if (sprite != null)
            sprite.SetColor(enabled ? Color.white : Color.gray);
    }
	
	#endregion
	
	public void ShowPlayMenu()
	{
		panelManager.BringInImmediate( "Play" );
		// The flag is saved on the state object so that Start reopens the play submenu the next
		// time this menu loads.
		StateMachine.CurrentStateObject<MainMenu>().showingPlayMenu = true;

	}
	
	public void ShowMainMenu()
	{
		panelManager.Dismiss( UIPanelManager.MENU_DIRECTION.Forwards );
		panelManager.BringIn( "Main" );
		StateMachine.CurrentStateObject<MainMenu>().showingPlayMenu = false;		
	}

	public bool IsShowingSubMenu
	{
		get { return StateMachine.CurrentStateObject<MainMenu>().showingPlayMenu; }
	}
}
