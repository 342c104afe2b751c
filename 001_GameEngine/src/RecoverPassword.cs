using UnityEngine;

/// <summary>
/// The form that asks for the address to send a new password to.
/// </summary>
public class RecoverPassword : MonoBehaviour
{
	[SerializeField]
	private UITextField _textFieldEmail;

	public void Recover()
	{
		FindObjectOfType<LoginHandler>().RecoverPassword(_textFieldEmail.Text);
	}

	public void Back()
	{
		FindObjectOfType<LoginHandler>().BackButton();
	}
}
