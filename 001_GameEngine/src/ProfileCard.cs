/*
 * Formats a ProfileInformation into one line of text, stores it in the text field, activates the
 * card and logs the line.
 */
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

/// <summary>
/// A player's profile: name, rank, rating, wins and losses, level.
/// </summary>
public class ProfileCard : MonoBehaviour
{
	private static ProfileCard instance;

	public string text;

	public static ProfileCard Instance
	{
		get
		{
			if (!instance)
				instance = FindObjectOfType<ProfileCard>() ?? new GameObject("ProfileCard").AddComponent<ProfileCard>();
			return instance;
		}
	}

	public void Show(ProfileInformation info)
	{
		// The level is worked out from experience through SPConfig, and the rating's fraction is
		// dropped.
		text = info.username + " level " + SPConfig.GetLevelWithXP(info.SPexperience) + " rank " + info.rank + " rating " + (int)info.rating + " wins " + info.wins + " losses " + info.losses;
		gameObject.SetActive(true);
		Debug.Log("Profile: " + text);
	}
}
