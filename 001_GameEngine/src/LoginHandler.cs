/*
 * Drives the login screen: password login, Facebook login and registration, saving account
 * details, password recovery, and loading the player's profile, which then leads to the main menu
 * or a tutorial. Each server request goes through MessageCreator with a callback to one of the
 * reply methods here. Those methods update a shared LoaderIcon and either fire a state-machine
 * trigger or remove the loader after a delay. Credentials and the Facebook id stay in fields
 * between a request and its reply, so retry, registration and remember-me saving reuse whatever
 * the last Login call stored. Facebook flows are event driven: authentication opens a session, the
 * session event asks for the user's profile, and its callback picks login or registration from
 * isFacebookLogin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarbeRio;
using GarbeRio.GameEngine;
using GarbeRio.Extraordinaries.Server;


public class LoginHandler : MonoBehaviour
{
    /// <summary>
    /// Kept from the last password login so the timeout retry, the register-on-unknown-error path
    /// and remember-me saving can resend or store the same values.
    /// </summary>
    private string account = string.Empty;
    private string password = string.Empty;
    /// <summary>
    /// Acts as the mode switch for the reply handlers: empty means password login, non-empty means
    /// Facebook login or registration. The password Login overload clears it, so the two modes
    /// never mix.
    /// </summary>
    private string fbUserId = string.Empty;

    [SerializeField]
    private RecoverPassword recoverPassword;
    [SerializeField]
    private GameObject friendsOverlay;

    public GameObject ChooseDefaultDeckMenu;

    /// <summary>
    /// Shared progress indicator. It is set to null whenever it is destroyed, and the code that
    /// needs one checks for null and creates it again.
    /// </summary>
    private LoaderIcon loader;
    private bool rememberMe;
    private string registeredEmail;
    private string facebook_id;

    /// <summary>
    /// Read by the profile callback to choose between logging in and registering with the returned
    /// Facebook id. FacebookLogin and FacebookRegistration set it before authentication starts.
    /// </summary>
    private bool isFacebookLogin = true;

    /// <summary>
    /// Set by LogInReply and read by Timeout. While it is false, the timeout shows the connection
    /// popup.
    /// </summary>
    private bool loginReplyReceived;
    private bool wasFacebookLogin;
    private string lastEmail;

    void Start()
    {
        // The recovery panel starts hidden. Recover shows it only when the typed account is not an
        // e-mail address.
        if (recoverPassword != null)
            recoverPassword.gameObject.SetActive(false);

        FacebookCombo.init();
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the handlers from stacking when
        // the object is re-enabled, and stops callbacks from reaching a disabled handler.
        FacebookManager.sessionOpenedEvent += SessionOpenedListener;
        FacebookManager.loginFailedEvent += LoginFailedListener;
    }

    void OnDisable()
    {
        FacebookManager.sessionOpenedEvent -= SessionOpenedListener;
        FacebookManager.loginFailedEvent -= LoginFailedListener;
    }

    /// <summary>
    /// Sends the chosen name, e-mail and password to the server. SetUserDetailsReply handles the
    /// result, and on success it moves on to the main menu.
    /// </summary>
    public void SetUserDetails(string account, string pPassword, string email)
    {
        loader = LoaderIcon.Get();
        loader.DisableCancelButton();
        loader.SetFeedbackText(Translations.GetString(1050));

        // Kept so the reply can publish it as MainSupport.accountName. The reply does this only if
        // the value is non-empty.
        registeredEmail = email;

        MessageCreator._SetPassword(new DelegateResult(SetUserDetailsReply), account, email, pPassword);
    }

    /// <summary>
    /// The register form's button: the name, password and e-mail address typed into the form.
    /// </summary>
    public void Register()
    {
        RegisterMenu menu = FindObjectOfType<RegisterMenu>();
        SetUserDetails(menu.AccountName(), menu.Password(), menu.Email());
    }

    /// <summary>
    /// Remembers which login kind was pending so TimeoutReply can resend the same kind, then runs
    /// Timeout after 15 seconds.
    /// </summary>
    void LoginTimeout(bool wasFacebookLogin)
    {
        this.wasFacebookLogin = wasFacebookLogin;
        Invoke("Timeout", 15f);
    }

    void Timeout()
    {
        Debug.Log("Timeout: " + loginReplyReceived);

        if (!loginReplyReceived)
        {
            ShowUnableToConnectPopup();
        }
    }

    public void ShowUnableToConnectPopup()
    {
        RemoveLoader();
        SimplePopup P = SimplePopup._PopupSmall();
        string custom_line = Translations.GetString(1051);
        // The popup's callback is TimeoutReply. Its bool argument chooses between offline mode and
        // a retry.
        P.Initialize(TimeoutReply, string.Empty, custom_line, true, -49, true, Translations.GetString(1164), true, Translations.GetString(1789), true, true);

        // After Initialize, the No button is moved to a fixed x and the message to a fixed y,
        // keeping each one's other coordinates.
        Vector3 p = P.ButtonNo.transform.localPosition;
        Vector3 p2 = P.Message.transform.localPosition;
        P.ButtonNo.transform.localPosition = new Vector3(-5f, p.y, p.z);
        P.Message.transform.localPosition = new Vector3(p2.x, 4.3f, p2.z);
    }

    void TimeoutReply(bool goOffline)
    {
        if (goOffline)
        {
            LoginMenu.StartOfflineMode();
        }
        else
        {
            // The retry reuses the stored values: the Facebook id and e-mail from the last
            // Facebook login, or the account, password and remember-me flag from the last password
            // login.
            if (wasFacebookLogin)
            {
                Login(fbUserId, lastEmail);
            }
            else
            {
                Login(account, password, rememberMe);
            }
            // Cleared so a later timeout does not retry with Facebook unless LoginTimeout is
            // called with true again.
            wasFacebookLogin = false;
        }
    }

    public void Login(string pAccount, string pPassword, bool pRememberMe)
    {
        this.account = pAccount;
        this.password = pPassword;
        rememberMe = pRememberMe;
        // Clearing the Facebook id makes the later register and login replies take the password
        // branch.
        fbUserId = string.Empty;
        this.loader = LoaderIcon.Get();
        loader.DisableCancelButton();
        loader.SetFeedbackText(Translations.GetString(1050));

        // An empty password stops here without contacting the server. The message shows until
        // RemoveLoader takes the loader away two seconds later.
        if (string.IsNullOrEmpty(password))
        {
            loader.SetFeedbackText(Translations.GetString(1778));
            RemoveLoader();
        }
        else if (Validation._EmailFormat(account))
        {
            MessageCreator._LogIn(new DelegateResult(LogInReply), account, password);
        }
        else if (Validation._UserNameFormat(account))
        {
            MessageCreator._LogIn(new DelegateResult(LogInReply), account, password);
        }
        else
        {
            // The account failed both format checks. A length of 16 or more gets one message and
            // anything shorter gets another, so a 20-character name and a 5-character name with
            // bad characters are told different things.
            if (pAccount.Length >= 16)
                loader.SetFeedbackText(Translations.GetString(1044));
            else
                loader.SetFeedbackText(Translations.GetString(1351));

            RemoveLoader();
        }
    }

    public void Login(string _fbUserId, string email)
    {
        fbUserId = _fbUserId;
        lastEmail = email;
        // An empty id does nothing: no loader appears and no request is sent.
        if (fbUserId != string.Empty)
        {
            this.loader = LoaderIcon.Get();
            loader.DisableCancelButton();
            loader.SetFeedbackText(Translations.GetString(1050));

            MessageCreator._LogInFacebook(new DelegateResult(LogInReply), fbUserId, email);
        }
    }

    void ShowDownloadNewVersionPopup()
    {
        SimplePopup.ShowDefaultTwoButtonPopup(new DelegatePopup(DownloadNewVersionPopup), Translations.GetString(1286), 
            "UPDATE", Translations.GetString(1788), true);
    }

    /// <summary>
    /// The application quits whichever button is pressed. Only a confirmed download opens the store
    /// page for the platform first.
    /// </summary>
    void DownloadNewVersionPopup(bool download)
    {
        if (download)
        {
            string downloadUrl;

            switch (MessageCreator.GetPlatform())
            {
                case GarbeRio.Extraordinaries.Server.PLATFORM.MUNERIS_AMAZON: downloadUrl = "http://downloads.cardgame.example/amazon"; break;
                case GarbeRio.Extraordinaries.Server.PLATFORM.ANDROID: downloadUrl = "https://downloads.cardgame.example/android"; break;
                case GarbeRio.Extraordinaries.Server.PLATFORM.IOS: downloadUrl = "http://downloads.cardgame.example/ios"; break;
                // STEAM has no case of its own and falls through to the default page.
                case GarbeRio.Extraordinaries.Server.PLATFORM.STEAM:
                default: downloadUrl = "http://www.cardgame.example/download.php"; break;
            }

            Application.OpenURL(downloadUrl);
        }

        Application.Quit();
    }

    void LogInReply(string error)
    {
        // Set on every reply, including errors, so a pending Timeout will not show the connection
        // popup.
        loginReplyReceived = true;

        if (string.IsNullOrEmpty(error))
        {
            // With remember-me on, the credentials are saved. Otherwise any saved ones are erased.
            // DownloadUserInformationReply does the same again after the profile loads.
            if (rememberMe)
            {
                SaveManager.SetLoginInformation(account, password);
            }
            else
            {
                SaveManager.CleanLoginInfo();
            }

            loader.SetFeedbackText(Translations.GetString(1207));
            EventReporter.ReportEvent("LOGIN_PLAYER");

            SinglePlayerGame.Init();
            // Clear previous offline game played this session
            SinglePlayerGame.offlineGame = false;
            SaveManager.LoggedOut = false;
            DownloadUserInformation(true);
        }
        else
        {
            // Known server messages are matched by exact text. Each shows its own message and
            // removes the loader after the default delay.
            switch (error)
            {
                case "Unable to connect to server":
                    loader.SetFeedbackText(ConnectionManager.ConnectionFailedError);
                    RemoveLoader();
                    break;
                case "Server maintenance":
                    loader.SetFeedbackText(Translations.GetString(1159));
                    RemoveLoader();
                    break;
                case "Client not up-to-date":
                    loader.SetFeedbackText(Translations.GetString(1286));
                    RemoveLoader();
                    // An outdated client also gets the update popup, which ends the application
                    // whichever answer is chosen.
                    ShowDownloadNewVersionPopup();
                    break;
                case "Please use your email address instead.":
                    loader.SetFeedbackText(Translations.GetString(1727));
                    RemoveLoader();
                    break;
                case "The username exists, but the password is incorrect.":
                    Debug.Log("Error: " + error);
                    loader.SetFeedbackText(Translations.GetString(1046));
                    RemoveLoader();
                    break;
                default:
                    // The ban text is found by substring. What remains after removing the marker
                    // is passed into the translated popup text as the ban details. The loader is
                    // destroyed at once rather than after a delay, so it does not sit over the
                    // popup.
                    if (error.Contains("Account is banned!"))
                    {
                        string banDetails = error.Replace("Account is banned!", string.Empty);
                        loader.SetFeedbackText(Translations.GetString(1346));
                        DestroyLoader();
                        SimplePopup._PopupSmall().Initialize(Translations.GetString(1628), Translations.GetString(1629, banDetails), true, -40); 
                    }
                    else
                    {
                        // Any other error offers to register the account. The loader is destroyed
                        // here, which is why RegisterConfirmation creates a new one.
                        DestroyLoader();
                        SimplePopup P = SimplePopup._PopupSmall();
                        P.Initialize(RegisterConfirmation, string.Empty, Translations.GetString(2107), true, -40, true, true, false);
                    }
                    break;
            }
        }
    }

    void RegisterConfirmation(bool confirmation)
    {
        if (!confirmation)
            return;

        // The loader may already be gone after the unknown-error popup, so a new one is created
        // before the request is sent.
        if (loader == null)
        {
            this.loader = LoaderIcon.Get();
            loader.DisableCancelButton();
            loader.SetFeedbackText(Translations.GetString(1050));
        }

        // A stored Facebook id registers that id under the account name. Otherwise the stored
        // account and password are registered.
        if (fbUserId != string.Empty)
        {
            MessageCreator._RegisterFacebook(new DelegateRegisterResult(RegisterReply), account, fbUserId);
        }
        else
        {
            Debug.Log("Registering account " + account);
            MessageCreator._Register(new DelegateRegisterResult(RegisterReply), account, password);
        }
    }

    /// <summary>
    /// Only a null error counts as success. On success the new account is logged in at once, and
    /// LogInReply continues from there. The account parameter hides the field of the same name, so
    /// the password login uses the name sent back by the server.
    /// </summary>
    void RegisterReply(string error, string account)
    {
        if (error == null)
        {
            loader.SetFeedbackText(Translations.GetString(1173));
            EventReporter.ReportEvent("NEW_PLAYER");

            if (fbUserId != string.Empty)
            {
                // This Facebook login is sent without an e-mail.
                MessageCreator._LogInFacebook(new DelegateResult(LogInReply), fbUserId);
            }
            else
            {
                Debug.Log("Logging in with " + account);
                MessageCreator._LogIn(new DelegateResult(LogInReply), account, password);
            }
        }
        else
        {
            Debug.Log("Error: " + error);
            loader.SetFeedbackText(Translations.GetString(1046));
            RemoveLoader();
        }
    }

    public void SetUserDetailsReply(string error)
    {
        // On success, the registered e-mail and any Facebook id become MainSupport's account
        // details. The password-set flag is saved, the form keeps the account information, and the
        // main menu follows after ProceedToMainMenu's delay.
        if (string.IsNullOrEmpty(error))
        {
            loader.SetFeedbackText(Translations.GetString(1109));

            if (!string.IsNullOrEmpty(registeredEmail))
            {
                MainSupport.accountName = registeredEmail;
            }

            if (!string.IsNullOrEmpty(facebook_id))
            {
                MainSupport.facebook_id = facebook_id;
            }

            SaveManager.SetPasswordSet(true);
            EventReporter.ReportEvent("REGISTER_PLAYER", true);
            FindObjectOfType<RegisterMenu>().SaveAccountInformation();

            ProceedToMainMenu();
        }
        else
        {
            Debug.LogError("SetUserDetails failed, error: " + error);
            // The connection error is compared with ConnectionManager's own message. The ban is
            // matched by substring before the exact-text cases, and any unmatched text falls
            // through to a general failure message.
            if (error.Equals(ConnectionManager.ConnectionFailedError))
            {
                loader.SetFeedbackText(ConnectionManager.ConnectionFailedError);
                RemoveLoader();
            }
            else if (error.Contains("Account is banned!"))
            {
                string banDetails = error.Replace("Account is banned!", string.Empty);
                loader.SetFeedbackText(Translations.GetString(1346));
                DestroyLoader();
                SimplePopup._PopupSmall().Initialize(Translations.GetString(1628), Translations.GetString(1629, banDetails), true, -40); 
            }
            else if (error.Equals("Server maintenance"))
            {
                loader.SetFeedbackText(Translations.GetString(1159));
                RemoveLoader();
            }
            else if (error.Equals("Client not up-to-date"))
            {
                loader.SetFeedbackText(Translations.GetString(1286));
                RemoveLoader();
            }
            else if (error.Equals("Please use your email address instead."))
            {
                loader.SetFeedbackText(Translations.GetString(1727));
                RemoveLoader();
            }
            else if (error.Equals("Facebook id is already in use!"))
            {
                loader.SetFeedbackText(Translations.GetString(1753));
                RemoveLoader();
            }
            else if (error.Equals("Email address is already in use!"))
            {
                loader.SetFeedbackText(Translations.GetString(1750));
                RemoveLoader();
            }
            else if (error.Equals("Username already in use!"))
            {
                loader.SetFeedbackText(Translations.GetString(1350));
                RemoveLoader();
            }
            else if (error.Equals("Username too long!"))
            {
                loader.SetFeedbackText(Translations.GetString(1352));
                RemoveLoader();
            }
            else if (error.Equals("Username too short!"))
            {
                loader.SetFeedbackText(Translations.GetString(1353));
                RemoveLoader();
            }
            else if (error.Equals("Invalid characters"))
            {
                loader.SetFeedbackText(Translations.GetString(1351));
                RemoveLoader();
            }
            else
            {
                loader.SetFeedbackText(Translations.GetString(1345));
                RemoveLoader();
            }
        }
    }

    public void Recover(string pAccount)
    {
		// A value that is not an e-mail address opens the recovery panel so one can be entered. A
		// valid address starts recovery straight away.
		if (!Validation._EmailFormat(pAccount))
        	recoverPassword.gameObject.SetActive(true);
		else
			RecoverPassword(pAccount);
    }

    public void RecoverPassword(string pAccount)
    {
        account = pAccount;
        loader = LoaderIcon.Get();
        loader.DisableCancelButton();
        // The address is checked again because this method is public and may be called with any
        // value. An invalid address shows a message and removes the loader.
        if (!Validation._EmailFormat(account))
        {
            loader.SetFeedbackText(Translations.GetString(1759));
            RemoveLoader();
        }
        else
        {
            loader.SetFeedbackText(Translations.GetString(1050));
            // The panel is hidden before the request starts. The loader then stays up until
            // RecoverRequest finishes.
            recoverPassword.gameObject.SetActive(false);
            StartCoroutine(RecoverRequest());
        }
    }

    public void BackButton()
    {
        recoverPassword.gameObject.SetActive(false);
    }

    /// <summary>
    /// Posts the stored account as the confirmation e-mail to the web form, checks once per frame
    /// until the request is done, then shows success or failure depending on whether the request
    /// reported an error.
    /// </summary>
    IEnumerator RecoverRequest()
    {
        string url = "https://www.cardgame.example/web_components/usertools_changepassword.php";

        WWWForm requestForm = new WWWForm();
        requestForm.AddField("InputConfirmEmail", account);
        requestForm.AddField("SubmitEmail", 1);

        WWW request = new WWW(url, requestForm);

        while (!request.isDone)
            yield return null;

        if (request.error == null)
        {
            loader.SetFeedbackText(Translations.GetString(1760));
        }
        else
        {
            loader.SetFeedbackText(Translations.GetString(1051));
        }
        RemoveLoader();
    }

    /// <summary>
    /// The bool parameter is not read. Both the login path and the default-deck path start the same
    /// profile request.
    /// </summary>
    void DownloadUserInformation(bool confirmation)
    {
        loader.SetFeedbackText(Translations.GetString(1052));
        MessageCreator._GetUserInfoAndCards(new DelegateUserInfoAndCards(DownloadUserInformationReply));
    }

    void DownloadUserInformationReply(string error, UserInformation userInfo, List<CardCountData> cardPool, List<DeckData> deckList, bool isDefaultDeckChosen, bool isBoosterChosen, int tutorialElite, bool userSkippedTutorial, List<int> tutorialsDone, List<RewardCards> rewardCards, int rankedMatches, int friendMatches, int influenceSpent, bool kickstarterCampaignEnabled, int ongoingDuel)
    {
        // Any error ends the load here. An outdated client gets its own message, and every other
        // error gets a generic one.
        if (!string.IsNullOrEmpty(error))
        {
            Debug.Log(error);
            if (error.Equals("Client not up-to-date"))
            {
                LoaderIcon.Get().SetFeedbackText(Translations.GetString(1286));
            }
            else
            {
                LoaderIcon.Get().SetFeedbackText(Translations.GetString(1287));
            }
            RemoveLoader();
            return;
        }

        Debug.Log("Download user information reply");
        // Tutorial state is released and rebuilt from the server's completed list, so nothing from
        // an earlier login in this session carries over.
        TutorialUIController.Release();
        TutorialManager.Release();
        TutorialManager.Instance.TutorialsDone.Clear();
        TutorialManager.Instance.InitTutorialsDone(tutorialsDone);

        MainSupport.defaultDeckChosen = isDefaultDeckChosen;
        MainSupport.boosterChosen = isBoosterChosen;
        MainSupport.userSkippedTutorial = userSkippedTutorial;

        MainSupport.UserInformationReceiver(error, userInfo, rewardCards, rankedMatches, friendMatches, influenceSpent);

        FriendsOverlay.Instance.Init(friendsOverlay);
        QuestManager.Instance.Init();
        if (kickstarterCampaignEnabled)
        {
            KickstarterHandler.EnableCampaign();
        }
        MainSupport.ongoingDuel = ongoingDuel;

        // A player without a default deck has one chosen on the server first. DefaultDeckChosen
        // then asks for the profile again, and cards load only once the server reports a default
        // deck chosen.
        if (!isDefaultDeckChosen)
        {
            MessageCreator._ChooseDefaultDeck(new DelegateDefaultDeckChosen(DefaultDeckChosen), 62);
        }
        else
        {
            CardStorage.Instance.InitializeCards(cardPool, deckList);

            // A non-zero tutorialElite marks the collection tutorial as done if it is not done
            // already. This affects timeToShowMyCollectionTut below.
            if (tutorialElite != 0 && !TutorialManager.Instance.IsTutorialDone(TutorialManager.TutorialProgress.MY_COLLECTION))
            {
                TutorialManager.Instance.AddTutorialDone(TutorialManager.TutorialProgress.MY_COLLECTION);
            }

            LoaderIcon.Get().SetFeedbackText(Translations.GetString(1053));
            if (rememberMe)
            {
                SaveManager.SetLoginInformation(account, password);
                SaveManager.SetLoginRememberMe(rememberMe);
            }
            else
            {
                SaveManager.CleanLoginInfo();
            }

            // For example, if the next incomplete tutorial is RULES_1, both the first-screen and
            // game-tutorial flags are true, because RULES_1 is not DONE. That player goes to the
            // tutorial screen and starts at FIRST_SCREEN. Only when the next tutorial is DONE, and
            // the collection tutorial is done or the level is below 5, does the main menu follow.
            bool timeToShowFirstScreenTut = TutorialManager.Instance.GetNextIncompleteTutorial() == TutorialManager.TutorialProgress.RULES_1;
            bool timeToShowGameTut = TutorialManager.Instance.GetNextIncompleteTutorial() != TutorialManager.TutorialProgress.DONE;
            bool timeToShowMyCollectionTut = !TutorialManager.Instance.IsTutorialDone(TutorialManager.TutorialProgress.MY_COLLECTION) && XPManager.Instance.currentLevel >= 5;

            bool mainMenuReached = !timeToShowFirstScreenTut && !timeToShowGameTut && !timeToShowMyCollectionTut;

            if (mainMenuReached)
            {
                ProceedToMainMenu();
            }
            else
            {
                // The handler is destroyed only on the tutorial path. The main menu path runs a
                // delayed coroutine on this component, so the object has to stay alive there.
                Destroy(gameObject);

                // A player who skipped tutorials is sent to the collection tutorial only if it is
                // due. Otherwise the tutorial screen opens with CurrentTutorial left unchanged.
                if (!userSkippedTutorial)
                {
                    if (timeToShowFirstScreenTut)
                    {
                        TutorialManager.Instance.CurrentTutorial = TutorialManager.TutorialProgress.FIRST_SCREEN;
                    }
                    else if (timeToShowGameTut)
                    {
                        TutorialManager.Instance.CurrentTutorial = TutorialManager.Instance.GetNextIncompleteTutorial();
                    }
                }
                else if(timeToShowMyCollectionTut)
                {
                    TutorialManager.Instance.CurrentTutorial = TutorialManager.TutorialProgress.MY_COLLECTION;
                }

                StateMachine.Trigger(SM_EVENTS.TutorialScreen);
            }
        }
    }

    /// <summary>
    /// On success the deck and card pool returned here are ignored. The profile download is
    /// repeated instead, and it then loads the cards through its chosen-deck branch.
    /// </summary>
    public void DefaultDeckChosen(string error, DeckData deck, List<CardCountData> cardPool)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Debug.Log(error);
            loader.SetFeedbackText(Translations.GetString(1287));
            RemoveLoader();
            return;
        }
        DownloadUserInformation(false);
    }

    public void FacebookLogin()
    {
        isFacebookLogin = true;
        AuthenticateFacebook();
    }

    public void FacebookRegistration()
    {
        isFacebookLogin = false;
        AuthenticateFacebook();
    }

    /// <summary>
    /// A loader is created from the resource prefab only if none exists. The rest of the flow
    /// continues in SessionOpenedListener or LoginFailedListener once the session event fires.
    /// </summary>
    void AuthenticateFacebook()
    {
        if(this.loader == null)
        {
            var loaderPrefab = (GameObject)GameObject.Instantiate(Resources.Load("Support/Loader"));
            this.loader = loaderPrefab.GetComponent<LoaderIcon>();
            loader.DisableCancelButton();
            this.loader.SetFeedbackText(Translations.GetString(1758));
        }

        FacebookCombo.loginWithReadPermissions(new string[] { "email" });

        Debug.Log("Facebook login started");

    }

    /// <summary>
    /// The account name and password are read from the register form, and the e-mail comes from
    /// Facebook. The id and e-mail are kept so SetUserDetailsReply can copy them into MainSupport.
    /// </summary>
    void RegisteredViaFacebook(string fbId, string email)
    {
        this.loader = LoaderIcon.Get();
        loader.DisableCancelButton();
        loader.SetFeedbackText(Translations.GetString(1050));

        RegisterMenu menu = FindObjectOfType<RegisterMenu>();

        registeredEmail = email;
        facebook_id = fbId;
        MessageCreator._SetPassword(new DelegateResult(SetUserDetailsReply), menu.AccountName(), email, menu.Password(), fbId);
    }

    void LoggedIntoFacebook(string fbId, string email)
    {
        // A null or empty id is ignored, so no login is attempted.
        if (fbId != null && fbId != string.Empty)
        {
            Login(fbId, email);
        }
    }

    private void LoginFailedListener(Prime31.P31Error error)
    {
        this.loader.SetFeedbackText(Translations.GetString(1757));

        // Facebook failures keep their message on screen for three seconds, compared with two
        // elsewhere.
        RemoveLoader(3.0f);
        Debug.Log("Facebook login failed: " + error);
    }

    void RemoveLoader()
    {
        RemoveLoader(2f);
    }

    /// <summary>
    /// Removal is delayed so the last feedback text stays readable before the loader disappears.
    /// </summary>
    void RemoveLoader(float time)
    {
        StartCoroutine(DelayRemoveLoader(time));
    }

    IEnumerator DelayRemoveLoader(float time)
    {
        yield return new WaitForSeconds(time);
        DestroyLoader();
    }

    void DestroyLoader()
    {
        // Destroying an already-removed loader does nothing. The field is set to null so later
        // null checks create a new one.
        if (loader != null)
        {
            Destroy(loader.gameObject);
            loader = null;
        }
    }

    void ProceedToMainMenu()
    {
        StartCoroutine(DelayStateChange());
    }

    /// <summary>
    /// Waits two seconds so the final feedback text can be read before the state machine leaves the
    /// login screen.
    /// </summary>
    IEnumerator DelayStateChange()
    {
        yield return new WaitForSeconds(2f);
        StateMachine.Trigger(SM_EVENTS.Default);
    }

    void FacebookGraphRequestCompletedEvent(string error, object result)
    {
        // A failed request or a missing result logs the user out of Facebook, so the next attempt
        // starts a fresh session.
        if (error != null || result == null)
        {
            FacebookCombo.logout();
            this.loader.SetFeedbackText(Translations.GetString(1757));

            RemoveLoader(3.0f);
        }
        else
        {
            System.Collections.IDictionary dict = result as System.Collections.IDictionary;

            // print out the returned user dictionary keys
            foreach (string key in dict.Keys)
            {
                Debug.Log(key + " = " + dict[key]);
            }

            // Missing keys leave the values empty. Only the id is required, and name and e-mail
            // may stay empty.
            string fb_id = string.Empty;
            if (dict.Contains("id"))
            {
                fb_id = dict["id"].ToString();
            }

            string fb_name = string.Empty;
            if (dict.Contains("name"))
            {
                fb_name = dict["name"].ToString();
            }

            string fb_email = string.Empty;
            if (dict.Contains("email"))
            {
                fb_email = dict["email"].ToString();
            }

            Debug.Log("FB id: " + fb_id + ", username: " + fb_name);

            // The flag set by FacebookLogin or FacebookRegistration decides whether the id logs in
            // or registers a new account.
            if (fb_id != null && fb_id != string.Empty)
            {
                if (isFacebookLogin)
                {
                    Login(fb_id, fb_email);
                }
                else
                {
                    RegisteredViaFacebook(fb_id, fb_email);
                }
            }
            else
            {
                // A profile with no id is handled like a failed request: logout and a three-second
                // failure message.
                FacebookCombo.logout();
                this.loader.SetFeedbackText(Translations.GetString(1757));

                RemoveLoader(3.0f);
            }
        }
    }

    void SessionOpenedListener()
    {
        Debug.Log("Facebook session opened");
        // Requests the signed-in user's own profile. FacebookGraphRequestCompletedEvent receives
        // the result and continues to login or registration.
        Facebook.instance.graphRequest("me", Prime31.HTTPVerb.GET, FacebookGraphRequestCompletedEvent);
    }

}
