using UnityEngine;

/// <summary>
/// The tutorial's settings of the match screen: the tutorial decks are dealt in their order.
/// </summary>
public class TutorialHandler : MonoBehaviour
{
	private static TutorialHandler instance;

	public bool DontShuffle = true;

	public static TutorialHandler Instance
	{
		get
		{
			if (!instance)
				instance = FindObjectOfType<TutorialHandler>() ?? new GameObject("TutorialHandler").AddComponent<TutorialHandler>();
			return instance;
		}
	}
}
