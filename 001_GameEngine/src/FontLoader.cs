using UnityEngine;

/// <summary>
/// Sets the text of its SpriteText in the current language: from a translation number, or as
/// given. Nothing draws here, so there is no font to load for the language.
/// </summary>
public class FontLoader : MonoBehaviour
{
	public int translationId = -1;
	private string text;

	public void SetString(int id)
	{
		translationId = id;
		text = null;
		SetString();
	}

	public void SetString(string value)
	{
		translationId = -1;
		text = value;
		SetString();
	}

	/// <summary>
	/// Sets the text again, in the language that is current now.
	/// </summary>
	public void SetString()
	{
		SpriteText spriteText = GetComponent<SpriteText>();
		if (spriteText == null)
			return;
		if (translationId >= 0)
			spriteText.Text = Translations.GetString(translationId);
		else if (text != null)
			spriteText.Text = text;
	}
}
