using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A popup with a message and a row of buttons; its handler hears which button was pressed,
/// counted from 0.
/// </summary>
public class Popup : MonoBehaviour
{
	public DelegatePopupInput InputHandler;
	public bool DestroySelf;
	public float Z;
	public string Message = string.Empty;
	public readonly List<string> Buttons = new List<string>();

	public static Popup _Create()
	{
		GameObject go = Instantiate(Resources.Load("Support/Popup")) as GameObject;
		go.name = "Popup";
		return go.GetComponent<Popup>();
	}

	public void AddButton(params string[] labels)
	{
		Buttons.AddRange(labels);
		Debug.Log("Popup: " + Message + " [" + string.Join("] [", Buttons.ToArray()) + "]");
	}

	/// <summary>
	/// The player presses a button.
	/// </summary>
	public void Press(int button)
	{
		if (InputHandler != null)
			InputHandler(this, button);
		if (DestroySelf)
			Destroy(gameObject);
	}
}
