using System;
using UnityEngine;

/// <summary>
/// The spinner that tells the player the game waits for something, with a line of feedback and
/// an optional cancel button. Its feedback goes to the log, where the player of this machine
/// reads it.
/// </summary>
public class LoaderIcon : MonoBehaviour
{
	public string feedback = string.Empty;
	public bool spinning;
	private Action cancel;

	/// <summary>
	/// A new loader on the screen.
	/// </summary>
	public static LoaderIcon Get()
	{
		GameObject go = Instantiate(Resources.Load("Support/Loader")) as GameObject;
		go.name = "Loader";
		LoaderIcon loader = go.GetComponent<LoaderIcon>();
		loader.Enable();
		return loader;
	}

	public void Start()
	{
		spinning = true;
	}

	public void Enable()
	{
		gameObject.SetActive(true);
		spinning = true;
	}

	public void Disable()
	{
		Destroy(gameObject);
	}

	public void Disable(float delay)
	{
		Destroy(gameObject, delay);
	}

	public void SetFeedbackText(string text)
	{
		SetFeedbackText(text, true);
	}

	public void SetFeedbackText(string text, bool spin)
	{
		feedback = text;
		spinning = spin;
		Debug.Log("Loader: " + text);
	}

	/// <summary>
	/// Shows the text, then goes after the given time.
	/// </summary>
	public void Hide(string text, float time)
	{
		if (!string.IsNullOrEmpty(text))
			SetFeedbackText(text, false);
		Disable(time);
	}

	public void EnableCancelButton(Action onCancel)
	{
		cancel = onCancel;
	}

	public void DisableCancelButton()
	{
		cancel = null;
	}

	/// <summary>
	/// The player presses the cancel button.
	/// </summary>
	public void Cancel()
	{
		if (cancel != null)
			cancel();
	}
}
