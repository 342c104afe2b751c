using UnityEngine;

/// <summary>
/// A bar of messages on the match screen.
/// </summary>
public class MessageBar : MonoBehaviour
{
	private const float ShowTime = 3f;

	/// <summary>
	/// Whether the message goes after a while; a prompt that waits for the player's choice stays.
	/// </summary>
	public bool Autohide = true;
	public string message;
	public string cardUpdateMessage;
	private float shownSince;

	public void DisplayMessage(string message, bool stay = false)
	{
		this.message = message;
		Autohide = !stay;
		shownSince = Time.time;
		Debug.Log("Message: " + message);
	}

	private void Update()
	{
		if (Autohide && message != null && Time.time - shownSince > ShowTime)
			message = null;
	}

	public void DisplayCardUpdateMessage(string message)
	{
		cardUpdateMessage = message;
	}

	public void HideCardUpdateMessage()
	{
		cardUpdateMessage = null;
	}
}
