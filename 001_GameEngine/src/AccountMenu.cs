/*
 * Drives an account and settings screen. On start it finds its widgets by name and syncs each
 * toggle to the stored settings. If the game is online, it fills the username and email fields
 * from MainSupport; offline, it greys them out. Edits re-run validation, recolor the labels and
 * enable save only for a valid name with a valid or empty email. Saving sends only the changed
 * values through MessageCreator, and the reply either commits them or restores the previous ones.
 * Facebook linking goes popup, login, session event, graph request for "me", then a set-id
 * message, with one shared loader icon showing feedback.
 */
using System.Collections;
using UnityEngine;

public class AccountMenu : MonoBehaviour 
{
    [SerializeField] private SpriteText _labelUsername;
    [SerializeField] private SpriteText _labelUsernameWarning;
    [SerializeField] private SpriteText _labelEmail;
    [SerializeField] private SpriteText _labelEmailWarning;
    [SerializeField] private Color _invalidLabelColor = new Color(0.7647f, 0.0745f, 0.0745f);
	
    /// <summary>
    /// Reads and writes the text field assigned in Start, so any use before Start runs dereferences
    /// a null field and throws.
    /// </summary>
    public string Username
	{
		get
		{
			return tfUsername.Text;
		}
		set
		{
			tfUsername.Text = value;
		}
	}

    public string Email
    {
        get
        {
            return tfEmail.Text;
        }
        set
        {
            tfEmail.Text = value;
        }
    }
	
	#region Private members
	/// <summary>
	/// Looked up by name in Start rather than serialized, so renaming the scene objects breaks
	/// every handler that uses these.
	/// </summary>
	UITextField 	tfUsername;
    UITextField     tfEmail;
	UIButton 		saveButton;
	UIStateToggleBtn toggleTips;
	UIStateToggleBtn toggleAi;
    UIStateToggleBtn toggleAdvancedAI;
    UIStateToggleBtn toggleMusic;
    UIStateToggleBtn toggleSound;
    UIStateToggleBtn toggleRecordMatches;
	
	/// <summary>
	/// Shared by the save and Facebook flows: created in SaveUserName or fetched in
	/// SessionOpenedListener, then destroyed, mostly after a delay, by the reply handlers.
	/// </summary>
	LoaderIcon 		loader;
	/// <summary>
	/// Last values the server confirmed; SaveUserName compares against them to send null for
	/// unchanged fields, and a failed save writes them back into the fields.
	/// </summary>
	string previousName;
    string previousEmail;
	string editedName = string.Empty;
	/// <summary>
	/// Set while the username handler writes text back into its own field, so the change event that
	/// the write may raise returns at once instead of re-entering.
	/// </summary>
	bool recursion = false;
    /// <summary>
    /// Set after a successful Facebook login and sent by SendSetFacebookIdMessage; cleared on
    /// unlink or login failure.
    /// </summary>
    string fbId = string.Empty;
	GameObject fbPopup;
	#endregion
	
	#region Unity Hooks
	/// <summary>
	/// The record toggle starts hidden and OnEnable, which runs after Awake, re-shows it only when
	/// recording is supported; the video submenu appears only on screens larger than pixel perfect.
	/// </summary>
	void Awake()
	{			
		transform.FindChild("ToggleRecordMatches").gameObject.SetActiveRecursively(false);

		transform.FindChild("Video submenu").gameObject.SetActiveRecursively(false);
		if (iPadCameraAdjust.IsLargerThanPixelPerfect())
			transform.FindChild("Video submenu").gameObject.SetActiveRecursively(true);
	}

	void Start()
	{
		tfUsername = 		GameObject.Find("TextFieldUserName").GetComponent<UITextField>();
        tfEmail = GameObject.Find("TextFieldEmail").GetComponent<UITextField>();
		saveButton = 		GameObject.Find("ButtonSaveUserName").GetComponent<UIButton>();
		toggleTips = 		transform.FindChild("ToggleTips").GetComponent<UIStateToggleBtn>();
		toggleAi = 			transform.FindChild("ToggleBotMatch").GetComponent<UIStateToggleBtn>();
		toggleMusic = 		transform.FindChild("ToggleMusic").GetComponent<UIStateToggleBtn>();
		toggleSound = 		transform.FindChild("ToggleSound").GetComponent<UIStateToggleBtn>();
		toggleAdvancedAI = 	transform.FindChild("ToggleAdvancedAI").GetComponent<UIStateToggleBtn>();
        toggleRecordMatches = transform.FindChild("ToggleRecordMatches").GetComponent<UIStateToggleBtn>();
		
		// Online, the reply handlers are called directly with a null error to seed the fields;
		// this also sets the previous values and disables save, since nothing has been edited yet.
		if(SinglePlayerGame.offlineGame == false)
		{		
            tfUsername.AddValueChangedDelegate(UserNameTextFieldEdited);
            tfEmail.AddValueChangedDelegate(EmailTextFieldEdited);
			
			UserNameReceiver(null, MainSupport.PlayerNick);
			EmailReceiver(null, MainSupport.AccountName);
		}
		else
		{
			DisableTextFields();
		}

		UpdateMenuToggles();
	}
	
	void OnEnable()
	{
		UpdateEveryPlayButton(EveryplaySupport.Instance.RecordingSupported);

		// Subscriptions pair with the removals in OnDisable, so a hidden menu gets no Everyplay or
		// Facebook callbacks.
		EveryplaySupport.RecordingSupportedInfoUpdated += UpdateEveryPlayButton;
		FacebookManager.sessionOpenedEvent			+= SessionOpenedListener;
		FacebookManager.loginFailedEvent		+= LoginFailedListener;
	}

	void OnDisable()
	{
		EveryplaySupport.RecordingSupportedInfoUpdated -= UpdateEveryPlayButton;
		FacebookManager.sessionOpenedEvent			-= SessionOpenedListener;
		FacebookManager.loginFailedEvent		-= LoginFailedListener;
	}
	
	void UpdateEveryPlayButton(bool enabled)
	{
		transform.FindChild("ToggleRecordMatches").gameObject.SetActiveRecursively(enabled);
	}
    
    void DisableTextFields()
    {
        MainMenuManager.SetMenuItemState(saveButton, false);
		
        // Both fields show the same translated text and stop taking input; the save button is
        // greyed out first so nothing can be submitted.
        Username = Translations.GetString(1166);
        Email = Translations.GetString(1166);
		
        tfUsername.controlIsEnabled = false;
        tfUsername.gameObject.GetComponentInChildren<SpriteText>().SetColor(Color.gray); 
		
        tfEmail.controlIsEnabled = false;
        tfEmail.gameObject.GetComponentInChildren<SpriteText>().SetColor(Color.gray); 
    }
    
    void Exit()
    {
        StateMachine.Trigger(SM_EVENTS.Back);
    }
	#endregion
	
	#region Set UserName
	/// <summary>
	/// With no error, the name becomes both the field text and the baseline. On error, it shows
	/// feedback on the existing loader and calls Exit by name after 2 seconds, which sends the
	/// state machine back.
	/// </summary>
	void UserNameReceiver(string error, string username)
	{		
		if (error == null)
		{		
			this.Username = username;
			previousName = username;
			DisableButton(saveButton);
		}
		else
		{
			loader.SetFeedbackText(Translations.GetString(1345), false);
			Invoke("Exit", 2.0f);
			Debug.LogError(error);
		}
	}

    void EmailReceiver(string error, string email)
    {
        if (error == null)
        {
			// A null email becomes empty so the later comparisons and format checks always get a
			// string.
			if (email == null)
				email = string.Empty;

			this.Email = email;
            previousEmail = email;
			
            DisableButton(saveButton);
        }
        else
        {
			Debug.LogError(error);
			loader.SetFeedbackText(Translations.GetString(1345), false);
			Invoke("Exit", 2.0f);
			Debug.LogError(error);
        }
    }
	
	/// <summary>
	/// The warning text follows a fixed priority: empty first, then bad characters, then any other
	/// format failure. For example, an empty name shows only the empty-name message, even though it
	/// also fails the general format check.
	/// </summary>
	void UserNameTextFieldEdited(IUIObject obj)
	{
		if (recursion) return;
		
		var newname = (obj as UITextField).Text;
        CheckSaveButtonState(newname, Email);

        var inValidUserName = !Validation._UserNameFormat(newname);
        _labelUsername.SetColor(inValidUserName ? _invalidLabelColor : Color.white);      
        _labelUsernameWarning.gameObject.SetActive(inValidUserName);
        if (newname.Length == 0) _labelUsernameWarning.Text = Translations.GetString(1353);
        else if (!Validation._UserNameFormatInvalidCharacters(newname)) _labelUsernameWarning.Text = Translations.GetString(1351);
        else if (inValidUserName) _labelUsernameWarning.Text = Translations.GetString(1352);

        editedName = newname;
		// Writes the edited text back with the guard raised, so any change event from this write
		// is ignored by the first line.
		recursion = true;
		(obj as UITextField).Text = editedName;
		recursion = false;
	}

    void EmailTextFieldEdited(IUIObject obj)
    {
        if (recursion) return;
		
        var email = (obj as UITextField).Text;
        CheckSaveButtonState(Username, email);

        // Taken together with the two lines below, the warning shows only when the typed email
        // fails the format check and the Email property is not empty; the same message is used in
        // every case.
        var inValidEmail = Validation._EmailFormat(email) || Email == string.Empty;
        _labelEmail.SetColor(!inValidEmail ? _invalidLabelColor : Color.white);
        _labelEmailWarning.gameObject.SetActive(!inValidEmail);
        _labelEmailWarning.Text = Translations.GetString(1356);     
    }
    
    /// <summary>
    /// Save enabled only when the Username property passes the format check and the email passes it
    /// or is empty; the name argument itself is not consulted.
    /// </summary>
    void CheckSaveButtonState(string name, string email)
    {
        if (!Validation._UserNameFormat(Username) || 
            (!Validation._EmailFormat(email) && string.Empty != email))
        {
            DisableButton(saveButton);
        }
        else
        {
            EnableButton(saveButton);
        }        
    }

	void Update () 
    {
	    if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
	    {
	        // Enter only acts on a non-empty focused text field, and only the username field
	        // triggers the save button's configured method, with zero delay.
	        var element = UIManager.instance.FocusObject as UITextField;
            if(element == null || element.Text == null || element.Text.Length == 0) return; 
	        
	        if (UIManager.instance.FocusObject == tfUsername)
	        {
	            saveButton.scriptWithMethodToInvoke.Invoke(saveButton.methodToInvoke, 0.0f);
	        }
	 

	    }
	}
	
	void SaveUserName()
	{
		// The loader is placed 5 units ahead of the main camera and becomes the shared loader that
		// the reply handler later destroys.
		GameObject loaderAsset = (GameObject)Instantiate(Resources.Load("Support/Loader"));
		loaderAsset.transform.position = Camera.mainCamera.transform.position + new Vector3(0, 0, 5);
		loader = loaderAsset.GetComponent<LoaderIcon>();
		loader.SetFeedbackText(Translations.GetString(1320), false);
        AudioManager.Instance.PlaySfx(SFX.ButtonPressed);

        var userNameIsValid = Validation._UserNameFormat(Username);
        var emailIsValid = Validation._EmailFormat(Email) || string.IsNullOrEmpty(Email);
        var isValid = userNameIsValid && emailIsValid;

        // Because the email message is set after the username message, it overwrites it. For
        // example, an empty name together with a bad email shows only the email message.
        if (Username.Length == 0) loader.SetFeedbackText(Translations.GetString(1353), false);
        else if (!Validation._UserNameFormatInvalidCharacters(Username)) loader.SetFeedbackText(Translations.GetString(1351), false);
        else if (!userNameIsValid) loader.SetFeedbackText(Translations.GetString(1352), false);
        
        if (!emailIsValid) loader.SetFeedbackText(Translations.GetString(1356), false);

        if (!isValid)
        {
            // On invalid input nothing is sent, and the loader is disabled after 3 seconds.
            loader.Disable(3.0f);
            return;
        }
	
		// Unchanged values are sent as null. For example, if only the email was edited, the name
		// argument is null.
		MessageCreator._SetUserName(
            setUserNameReply, 
            previousName == Username ? null : Username,
            previousEmail == Email ? null : Email);
        EventReporter.ReportEvent("OPTIONS_SAVE_USERNAME", true);
	}
	
	void setUserNameReply(string error)
	{
		if (error == null)
		{
			Debug.Log("Account info saved");
			previousName = Username;
			MainSupport.playerNick = Username;
			
			// This compares against the old baseline before it is overwritten on the next line, so
			// the event fires only when the email really changed.
			if (previousEmail != Email)
				EventReporter.ReportEvent("OPTIONS_CHANGED_EMAIL", true);
			previousEmail = Email;
			MainSupport.accountName = Email;
			
			DisableButton(saveButton);
			Destroy(loader.gameObject);
			// The stored name falls back to the email when Username is null.
			SaveManager.SetUserName(Username == null ? Email : Username);
		}
		else
		{
			// Known errors are matched by prefix, and the email case by substring, to pick a
			// translated message; any other error text is shown as is. Each case removes the
			// loader after 3 seconds.
			if (error.StartsWith("Username already in use"))
			{
				loader.SetFeedbackText(Translations.GetString(1350), false);
				Destroy(loader.gameObject, 3.0f);
			}
			else if (error.StartsWith("Username too short"))
			{
				loader.SetFeedbackText(Translations.GetString(1635), false);
				Destroy(loader.gameObject, 3.0f);
			}
			else if (error.StartsWith("Username too long"))
			{
				loader.SetFeedbackText(Translations.GetString(1352), false);
				Destroy(loader.gameObject, 3.0f);
			}
			else if (error.StartsWith("Invalid characters"))
			{
				loader.SetFeedbackText(Translations.GetString(1232), false);
				Destroy(loader.gameObject, 3.0f);
			}
            else if (error.Contains("Email address is already in use!"))
            {
                loader.SetFeedbackText(Translations.GetString(1750), false);
                Destroy(loader.gameObject, 3.0f);
            }
			else
			{
				loader.SetFeedbackText(error, false);
				Destroy(loader.gameObject, 3.0f);
			}
			
			// Restores the last confirmed values so the fields match what the server holds.
			Username = previousName;
			Email = previousEmail;
			Debug.LogError(error);
		}
	}
	#endregion
	
	#region Facebook
	/// <summary>
	/// Every button in the popup is pointed at this component, so their configured method names,
	/// such as the login, unlink and dismiss handlers, resolve here.
	/// </summary>
	void FacebookButtonPressed()
	{
		fbPopup = (Instantiate(Resources.Load("Support/OptionsFacebookPopup")) as GameObject);
		
		var buttons = fbPopup.GetComponentsInChildren<UIButton>();
		foreach(var button in buttons)
		{
			button.scriptWithMethodToInvoke = this;
		}
	}
	
	void FacebookLoginPressed()
	{
		DismissFacebookPopup(true);
		AuthenticateFacebook();
	}
	
	void FacebookUnlinkpressed()
    {
		DismissFacebookPopup(true);
		MessageCreator._RemoveFacebookId(FacebookAccountUnlinked);
	}
	
	void FacebookAccountUnlinked(string error)
    {
		// A null or empty error counts as success.
		if (string.IsNullOrEmpty(error))
			fbId = string.Empty;
		else
			Debug.LogError(error);
	}
	
	void AuthenticateFacebook()
	{
		// Only the email read permission is requested. The outcome arrives through the
		// session-opened or login-failed events subscribed in OnEnable.
		FacebookCombo.loginWithReadPermissions(new[] { "email" });
		Debug.Log("Facebook login started");
	}	
	
	void DismissFacebookPopup()
	{
		DismissFacebookPopup(true);
	}
	
	void DismissFacebookPopup(bool sound)
    {
        if (sound) AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
        if(fbPopup != null) Destroy(fbPopup);
	}
	
	void LoggedIntoFacebook(string _fbId, string email)
	{
		// Empty or null ids are ignored, leaving fbId unchanged and sending nothing.
		if (_fbId != null && _fbId != string.Empty)
		{
			fbId = _fbId;
			
            SendSetFacebookIdMessage(email);
		}
	}

	void FacebookGraphRequestCompletedEvent(string error, object result)
	{		
		// A failed or empty graph response logs out of Facebook and removes the loader fetched in
		// SessionOpenedListener after 3 seconds.
		if (error != null || result == null)
        {
			FacebookCombo.logout();
			loader.SetFeedbackText(Translations.GetString(1757), false);
			Destroy(loader.gameObject, 3.0f);
			return;
		}

		// Each of id, username and email defaults to empty when its key is missing; only a
		// non-empty id leads to the link request, and the username is only logged.
		var responseTable = new Hashtable(result as IDictionary);
		string id = string.Empty;
		if (responseTable.Contains("id"))
			id = responseTable["id"].ToString();

		string username = string.Empty;
		if (responseTable.Contains("username"))
			username = responseTable["username"].ToString();

        var email = string.Empty;
        if (responseTable.Contains("email"))
            email = responseTable["email"].ToString();

		Debug.Log("FB id: " + id + ", username: " + username);
		
		if (id != null && id != string.Empty)
		{		
			fbId = id;
			SendSetFacebookIdMessage(email);
		}	
	}
	
	void SessionOpenedListener()
	{
		// Takes the loader before the graph request, because the graph and link replies both
		// report through it.
		loader = LoaderIcon.Get();
		Facebook.instance.graphRequest("me", Prime31.HTTPVerb.GET, FacebookGraphRequestCompletedEvent);
	}
	
	void LoginFailedListener(Prime31.P31Error error)
	{
		// Clears any id from an earlier login so a later link request cannot send a stale value.
		fbId = string.Empty;
		FacebookCombo.logout();
		
		Debug.Log("Facebook login failed: " + error);
	}
	
    void SendSetFacebookIdMessage(string email)
	{
        MessageCreator._SetFacebookId(SetFacebookIdReply, fbId, email);
	}
	
	void SetFacebookIdReply(string error)
	{
		if (error == null)
		{
			Debug.Log("Facebook account linked");
			
			// MainSupport receives the id only after the server accepts it.
			MainSupport.facebook_id = fbId;			
			
			loader.SetFeedbackText(Translations.GetString(1752), false);
			Destroy(loader.gameObject, 3.0f);
		}
		else
		{
			// This error gets a small popup instead of loader text, and the loader goes away after
			// 1 second instead of 3.
			if (error.StartsWith("User has not set password"))
			{				
				SimplePopup._PopupSmall().Initialize(Translations.GetString(1793), Translations.GetString(1794), true, -49.0f);
				Destroy(loader.gameObject, 1.0f);
			}
			else
			{
				loader.SetFeedbackText(error, false);
				Destroy(loader.gameObject, 3.0f);
			}
			
			Debug.LogError(error);
		}
	}	
	#endregion	
	
	#region Toggle settings
	void ToggleTips()
	{
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		// Flips the persisted flag, then redraws the toggle from storage so the display matches
		// what was saved.
		SaveManager.SetShowTips(!SaveManager.GetShowTips());
		RefreshTipsText();
	}
	
	void ToggleAdvancedAI()
	{
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		SaveManager.SetUseAdvancedAI(!SaveManager.GetUseAdvancedAI());
	}
	
	/// <summary>
	/// Toggle state 1 means on and 0 means off; both branches set the same label text.
	/// </summary>
	void RefreshTipsText()
	{
		if (SaveManager.GetShowTips())
		{
			toggleTips.SetToggleState(1);
            toggleTips.Text = Translations.GetString(1063);
		}
		else
		{
			toggleTips.SetToggleState(0);
            toggleTips.Text = Translations.GetString(1063);
		}
	}
	
	void ToggleAI()
	{
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		SaveManager.UseOnlineAI = !SaveManager.UseOnlineAI;
		RefreshAIText();
	}
	
	void RefreshAIText()
	{
		if (SaveManager.UseOnlineAI)
		{
			toggleAi.SetToggleState(1);
			toggleAi.Text = Translations.GetString(1437);			
		}
		else
		{			
			toggleAi.SetToggleState(0);	
			toggleAi.Text = Translations.GetString(1437);			
		}
	}
    
    void ToggleRecordMatches()
    {
        // The toggle does nothing when recording is unsupported, and the refresh below returns
        // early for the same reason.
        if (!EveryplaySupport.Instance.RecordingSupported)
            return;
        
        AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
        SaveManager.SetRecordMatches(!SaveManager.GetRecordMatches());
        RefreshRecordMatchesText();
    }
    
    void RefreshRecordMatchesText()
    {
        if (!EveryplaySupport.Instance.RecordingSupported)
            return;
        
        if(SaveManager.GetRecordMatches())
        {
            toggleRecordMatches.SetToggleState(1);
            toggleRecordMatches.Text = Translations.GetString(1700);
        }
        else
        {
            toggleRecordMatches.SetToggleState(0);
            toggleRecordMatches.Text = Translations.GetString(1700);
        }
    }

    void RefreshMusicText()
    {
        if (AudioManager.Instance.IsMusicEnabled())
        {
            toggleMusic.SetToggleState(1);
            toggleMusic.Text = Translations.GetString(1069);            
        }
        else
        {
            toggleMusic.SetToggleState(0);
            toggleMusic.Text = Translations.GetString(1069);            
        }
    }
    
    void RefreshSoundText()
    {
        if (AudioManager.Instance.IsSoundEnabled())
        {
            toggleSound.SetToggleState(1);
            toggleSound.Text = Translations.GetString(1071);            
        }
        else
        {
            toggleSound.SetToggleState(0);
            toggleSound.Text = Translations.GetString(1071);            
        }
    }
    
    void RefreshAdvancedAI()
    {
        if (SaveManager.GetUseAdvancedAI())
        {
            toggleAdvancedAI.SetToggleState(1);
        }
        else
        {
            toggleAdvancedAI.SetToggleState(0);
        }
    }
    
    void DisableButton(UIButton button)
    {
        button.controlIsEnabled = false;
        // Broadcasts grey to every child component that has SetColor; DontRequireReceiver keeps
        // children without that method from raising errors.
        button.BroadcastMessage("SetColor", new Color(0.5f, 0.5f, 0.5f, 1.0f), SendMessageOptions.DontRequireReceiver); 
    }
    
    void EnableButton(UIButton button)
    {
        button.controlIsEnabled = true;
        button.BroadcastMessage("SetColor", new Color(1, 1, 1, 1), SendMessageOptions.DontRequireReceiver); 
    }
    
    /// <summary>
    /// Redraws every toggle from the current stored and audio state; the record toggle is refreshed
    /// only when recording is supported.
    /// </summary>
    void UpdateMenuToggles()
    {
        RefreshSoundText();
        RefreshMusicText();
        RefreshTipsText();
		RefreshAIText();
        RefreshAdvancedAI();
        
        if(EveryplaySupport.Instance.RecordingSupported)
            RefreshRecordMatchesText();
    }

	public void SoundToggleClick()
	{
        // The click sound plays after the toggle, using the new sound state, and all toggles are
        // redrawn, not only this one.
        AudioManager.Instance.ToggleSfx();
        AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
        UpdateMenuToggles();
	}
	
	public void MusicToggleClick()
	{
        AudioManager.Instance.ToggleMusic();
        AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
        UpdateMenuToggles();
	}
	#endregion
}
