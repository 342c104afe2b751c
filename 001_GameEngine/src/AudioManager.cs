using UnityEngine;

/// <summary>
/// Music and sound effects, each switched on or off and the choice kept.
/// </summary>
public class AudioManager
{
	private const string MUSIC = "MusicEnabled";
	private const string SOUND = "SoundEnabled";
	private static AudioManager instance;

	public static AudioManager Instance
	{
		get
		{
			if (instance == null)
				instance = new AudioManager();
			return instance;
		}
	}

	public static void _PlaySfx(SFX sfx)
	{
		Instance.PlaySfx(sfx);
	}

	public bool IsMusicEnabled()
	{
		return PlayerPrefs.GetInt(MUSIC, 1) == 1;
	}

	public bool IsSoundEnabled()
	{
		return PlayerPrefs.GetInt(SOUND, 1) == 1;
	}

	public void ToggleMusic()
	{
		PlayerPrefs.SetInt(MUSIC, IsMusicEnabled() ? 0 : 1);
	}

	public void ToggleSfx()
	{
		PlayerPrefs.SetInt(SOUND, IsSoundEnabled() ? 0 : 1);
	}

	/// <summary>
	/// Nothing plays sound here; the effect is written to the log when sound is on.
	/// </summary>
	public void PlaySfx(SFX sfx)
	{
		if (IsSoundEnabled())
			Debug.Log("Sound: " + sfx);
	}
}
