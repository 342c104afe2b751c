using UnityEngine;

/// <summary>
/// The bird that says the tutorial's words.
/// </summary>
public class TutorialBird : MonoBehaviour
{
	public string text;

	public void Say(string text)
	{
		this.text = text;
		Debug.Log("Tutorial: " + text);
	}
}
