using System;
using UnityEngine;

/// <summary>
/// The scripted steps of the tutorial: what the bird says, what is pointed at, and when the
/// player may act.
/// </summary>
public class TutorialUIController : MonoBehaviour
{
	private static TutorialUIController instance;

	public static bool WaitForUserInput;
	public static event Action ShowResourcesEvent;
	public static event Action<GameObject> ShowTargetingHighlightEvent;
	public static event Action<TutorialParticles.PARTICLE> ShowTutorialParticlesEvent;
	public static event Action<TutorialParticles.PARTICLE> HideTutorialParticlesEvent;

	public int TurnPart;
	public bool abilityButtonAnimate;
	public string handCardHax = string.Empty;
	public string limitedMiniCard = string.Empty;
	public GarbeRio.GameEngine.Card freeEliteCard;

	public static TutorialUIController Instance
	{
		get
		{
			if (!instance)
			{
				GameObject go = new GameObject("TutorialUIController");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TutorialUIController>();
			}
			return instance;
		}
	}

	public static void Release()
	{
		if (instance)
			Destroy(instance.gameObject);
		instance = null;
		WaitForUserInput = false;
	}

	public void SetTutorialUI()
	{
		TurnPart++;
	}

	public void GoForward()
	{
		SetTutorialUI();
	}

	public void DelayedAllowInput()
	{
		Invoke("AllowInput", 0.5f);
	}

	private void AllowInput()
	{
		UIManager.instance.UnlockInput();
	}

	public ShopListItem GetSomethingToDo()
	{
		return FindObjectOfType<ShopListItem>();
	}

	public void SetFreeEliteCard(GarbeRio.GameEngine.Card card)
	{
		freeEliteCard = card;
	}

	public void TriggerShowUpgradeHighlight()
	{
	}

	public void Tutorial5Ending()
	{
	}

	public void Tutorial5Failed()
	{
	}
}
