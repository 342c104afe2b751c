using UnityEngine;

/// <summary>
/// A small popup with a message and up to three buttons: yes, no and OK. A yes or OK answers
/// true, a no answers false, and the popup goes.
/// </summary>
public class SimplePopup : MonoBehaviour
{
	public SpriteText Title;
	public SpriteText Message;
	public UIButton ButtonYes;
	public UIButton ButtonNo;
	public UIButton ButtonOk;
	public SpriteText ButtonYesText;
	public SpriteText ButtonNoText;
	private DelegatePopup answered;

	/// <summary>
	/// A new small popup on the screen.
	/// </summary>
	public static SimplePopup _PopupSmall()
	{
		GameObject go = Instantiate(Resources.Load("Support/PopupSmall")) as GameObject;
		go.name = "SimplePopup";
		return go.GetComponent<SimplePopup>();
	}

	/// <summary>
	/// A message with an OK button.
	/// </summary>
	public void Initialize(string title, string message, bool modal, float z)
	{
		Initialize(null, title, message, modal, z, false, false, true);
	}

	public void Initialize(DelegatePopup answered, string title, string message, bool modal, float z, bool yesButton, bool noButton, bool okButton, bool destroyOnAnswer = true)
	{
		this.answered = answered;
		Title.Text = title;
		Message.Text = message;
		ButtonYes.gameObject.SetActive(yesButton);
		ButtonNo.gameObject.SetActive(noButton);
		ButtonOk.gameObject.SetActive(okButton);
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
		Debug.Log("Popup: " + title + " " + message + (yesButton ? " [Yes]" : string.Empty) + (noButton ? " [No]" : string.Empty) + (okButton ? " [Ok]" : string.Empty));
	}

	public void Initialize(DelegatePopup answered, string title, string message, bool modal, float z, bool yesButton, string yesText, bool noButton, string noText, bool okButton, bool destroyOnAnswer)
	{
		ButtonYesText.Text = yesText;
		ButtonNoText.Text = noText;
		Initialize(answered, title, message, modal, z, yesButton, noButton, okButton, destroyOnAnswer);
	}

	public static void ShowDefaultTwoButtonPopup(DelegatePopup answered, string message, string yesText, string noText, bool modal)
	{
		_PopupSmall().Initialize(answered, string.Empty, message, modal, -40f, true, yesText, true, noText, false, true);
	}

	public void Yes()
	{
		Answer(true);
	}

	public void Ok()
	{
		Answer(true);
	}

	public void No()
	{
		Answer(false);
	}

	private void Answer(bool answer)
	{
		Destroy(gameObject);
		if (answered != null)
			answered(answer);
	}
}
