using UnityEngine;

/// <summary>
/// What every screen offers: the quit question and the button sound.
/// </summary>
public static class GlobalUIController
{
	public static void ShowQuitDialog()
	{
		SimplePopup._PopupSmall().Initialize(QuitAnswered, string.Empty, Translations.GetString(Translations.ID.Message_Confirm_Quit), true, -40f, true, true, false, true);
	}

	private static void QuitAnswered(bool quit)
	{
		if (quit)
			Application.Quit();
	}

	public static void playSoundEffect()
	{
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
}
