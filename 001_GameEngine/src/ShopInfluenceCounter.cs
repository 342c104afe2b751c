using System.Collections;
using UnityEngine;

/// <summary>
/// The player's influence, as the server last reported it, shown at the top of the shop.
/// </summary>
public class ShopInfluenceCounter : MonoBehaviour
{
	const float PollInterval = 30f;

	public SpriteText influenceText;
	public GameObject background;

	int influence;

	public int GetInfluence()
	{
		return influence;
	}

	public void StartPolling()
	{
		StartCoroutine(Poll());
	}

	IEnumerator Poll()
	{
		while (true)
		{
			PollServerForInfluenceOnce();
			yield return new WaitForSeconds(PollInterval);
		}
	}

	public void PollServerForInfluenceOnce()
	{
		MessageCreator._GetInfluence(new DelegateGetInfluence(ReceivedInfluence));
	}

	public void ReceivedInfluence(string error, int newInfluence)
	{
		if (error != null)
		{
			Debug.Log("Influence not received: " + error);
			return;
		}
		UpdateInfluenceDontNotify(newInfluence);
		// The price labels turn red when the influence no longer covers the price.
		if (Shop.Instance != null)
		{
			Shop.Instance.BroadcastMessage("CardCountChangedHandler", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void UpdateInfluenceDontNotify(int newInfluence)
	{
		influence = newInfluence;
		RefreshInfluence();
	}

	public void RefreshInfluence()
	{
		influenceText.Text = influence + " ~";
	}

	public void ShowBackground()
	{
		background.SetActive(true);
	}

	public void Show()
	{
		influenceText.Hide(false);
	}

	public void Hide()
	{
		influenceText.Hide(true);
		background.SetActive(false);
	}
}
