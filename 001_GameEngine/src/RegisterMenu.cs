/*
 * Registration form component. Every edit to the name, email or password fields revalidates the
 * form, colours invalid labels and enables the register button only when all checks pass. Start
 * prefills name and email from the current player. Enter presses the register button, and Tab
 * cycles focus through the four fields.
 */
using UnityEngine;
using GarbeRio.Extraordinaries.Server;

public class RegisterMenu : MonoBehaviour {

	[SerializeField]
	private UITextField _textFieldAccountName;
	[SerializeField]
	private UITextField _textFieldPassword;
	[SerializeField]
	private UITextField _textFieldPasswordVerify;
	[SerializeField]
	private UITextField _textFieldEmail;
	[SerializeField]
	private SpriteText _labelUsername;
	[SerializeField]
	private SpriteText _labelEmail;
	[SerializeField]
	private SpriteText _labelPassword;
	[SerializeField]
	private SpriteText _labelPasswordVerify;
	[SerializeField]
	private UIButton _registerButton;
	[SerializeField]
	private UIButton _facebookLoginButton;
	[SerializeField]
	private UIButton _cancelButton;

	/// <summary>
	/// Label colour used for any failing field, not only for mismatched passwords.
	/// </summary>
	[SerializeField]
	private Color _passwordMismatchLabelColor = new Color(0.7647f, 0.0745f, 0.0745f);
	
	/// <summary>
	/// Player name read in Start, returned by AccountName when the name field has been emptied.
	/// </summary>
	private string originalAccountName = string.Empty;

	private void SetPasswordLabelColors(Color color)
	{
		_labelPassword.SetColor(color);
		_labelPasswordVerify.SetColor(color);
	}

	/// <summary>
	/// Email is optional: an empty field passes, otherwise it must match Validation's format. A
	/// password passes only when non-empty and equal to its verify field. For example, password abc
	/// with verify ab fails the match, so register stays disabled, _facebookLoginButton is enabled
	/// and both password labels take the error colour. Two empty password fields count as matching,
	/// so the labels stay white but register is still disabled.
	/// </summary>
	private void VerifyNameAndPassword(IUIObject uiObject)
	{
		bool accountNameOK = !string.IsNullOrEmpty(_textFieldAccountName.Text);
		bool bothPasswordsMatch = _textFieldPasswordVerify.Text == _textFieldPassword.Text;
		bool passwordOK = string.IsNullOrEmpty(_textFieldPassword.Text)  ?  false  :  bothPasswordsMatch;
		bool emailOK = string.IsNullOrEmpty(_textFieldEmail.Text) || Validation._EmailFormat(_textFieldEmail.Text);
		
		// Set buttons enabled/disabled
		if (passwordOK == false)
		{
			MainMenuManager.SetMenuItemState(_facebookLoginButton, true);
			SetPasswordLabelColors(Color.white);
		}
		else
		{
			MainMenuManager.SetMenuItemState(_facebookLoginButton, false);
		}
		
		MainMenuManager.SetMenuItemState(_registerButton, passwordOK && bothPasswordsMatch && emailOK  ?  accountNameOK  :  false);
		
		// refresh label colors
		SetPasswordLabelColors(bothPasswordsMatch ? Color.white : _passwordMismatchLabelColor);
		_labelUsername.SetColor(accountNameOK ? Color.white : _passwordMismatchLabelColor);
		_labelEmail.SetColor(emailOK ? Color.white : _passwordMismatchLabelColor);
	}
	
	private void Awake()
	{
		// Subscribing all four fields makes validation rerun after any single edit.
		_textFieldAccountName.AddValueChangedDelegate(VerifyNameAndPassword);
		_textFieldEmail.AddValueChangedDelegate(VerifyNameAndPassword);
		_textFieldPassword.AddValueChangedDelegate(VerifyNameAndPassword);
		_textFieldPasswordVerify.AddValueChangedDelegate(VerifyNameAndPassword);
	}
	
	private void Start ()
	{
		// show account name
		string playerName = MainSupport.PlayerNick;
		originalAccountName = playerName;
		if (!string.IsNullOrEmpty(playerName))
		{
			_textFieldAccountName.Text = playerName;
		}
		string playerEmail = MainSupport.AccountName;
		if (!string.IsNullOrEmpty(playerEmail))
		{
			_textFieldEmail.Text = playerEmail;
		}

		// Register starts disabled until an edit triggers validation.
		MainMenuManager.SetMenuItemState(_registerButton, false);
	}

	public void SaveAccountInformation()
	{
		MainSupport.playerNick = AccountName();
		SaveManager.SetLoginInformation(AccountName(), Password());
	}
	
	public string AccountName()
	{
		string newAccountName = _textFieldAccountName.Text;
		if (string.IsNullOrEmpty(newAccountName))
		{
			return originalAccountName;
		}
		return newAccountName;
	}

	public string Email()
	{
		string newEmail = _textFieldEmail.Text;
		if (string.IsNullOrEmpty(newEmail))
		{
			// An empty email is passed on as null rather than an empty string.
			return null;
		}
		return newEmail;
	}

	public string Password()
	{
		return _textFieldPassword.Text;
	}
	
	private void Update ()
	{
		if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
		{
			// Enter acts as a click only while the button is enabled and no LoaderIcon or
			// DefaultDeckSelection object exists in the scene. It calls the button's configured
			// method by name through Unity's Invoke.
			if (_registerButton.controlIsEnabled)
			{
				// error cases
				LoaderIcon existingIcon = FindObjectOfType(typeof(LoaderIcon)) as LoaderIcon;
				DefaultDeckSelection deckSelection = FindObjectOfType(typeof(DefaultDeckSelection)) as DefaultDeckSelection;
				if (existingIcon != null || deckSelection != null)
				{
					return;
				}
				_registerButton.scriptWithMethodToInvoke.Invoke(_registerButton.methodToInvoke, 0f);
				return;
			}
		}
		if (Input.GetKeyUp(KeyCode.Tab))
		{
			// Tab moves focus from name to email, password, verify and back to name. With no focus
			// it starts at name, and focus on any other control is left unchanged.
			if (UIManager.instance.FocusObject == null)
			{
				UIManager.instance.FocusObject = _textFieldAccountName;
			}
			else if (UIManager.instance.FocusObject == _textFieldAccountName)
			{
				UIManager.instance.FocusObject = _textFieldEmail;
			}
			else if (UIManager.instance.FocusObject == _textFieldEmail)
			{
				UIManager.instance.FocusObject = _textFieldPassword;
			}
			else if (UIManager.instance.FocusObject == _textFieldPassword)
			{
				UIManager.instance.FocusObject = _textFieldPasswordVerify;
			}
			else if (UIManager.instance.FocusObject == _textFieldPasswordVerify)
			{
				UIManager.instance.FocusObject = _textFieldAccountName;
			}
		}
	}
}
