using UnityEngine;

/// <summary>
/// A number, with text after it.
/// </summary>
public class NumberDisplay : MonoBehaviour
{
	private int number;
	private string appended = string.Empty;

	public void SetNumber(int number)
	{
		this.number = number;
		Show();
	}

	public void SetAppendedText(string text)
	{
		appended = text;
		Show();
	}

	private void Show()
	{
		GetComponent<SpriteText>().Text = number + appended;
	}
}
