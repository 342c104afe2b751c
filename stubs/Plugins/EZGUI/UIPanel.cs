// EZGUI stand-in: a panel of controls that is brought in and dismissed.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public bool IsShowing
	{
		get { return gameObject.activeSelf; }
	}

	public void BringIn()
	{
		gameObject.SetActive(true);
		UIManager.instance.SetCurrentState(this);
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
	}
}
