using UnityEngine;

/// <summary>
/// The title and subtitle over a menu.
/// </summary>
public class MenuHeader : MonoBehaviour
{
	[SerializeField]
	private SpriteText _title;
	[SerializeField]
	private SpriteText _subtitle;

	public void SetTitleText(string text)
	{
		_title.Text = text;
	}

	public void SetSubtitleText(string text)
	{
		_subtitle.Text = text;
	}

	/// <summary>
	/// Shows the texts again after the language changed; nothing draws here, so there is no
	/// font to change.
	/// </summary>
	public void UpdateFonts()
	{
		foreach (FontLoader loader in GetComponentsInChildren<FontLoader>())
			loader.SetString();
	}
}
