// EZGUI stand-in: shows one of its child panels at a time, by name.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION
	{
		Auto,
		Forwards,
		Backwards
	}

	public UIPanel CurrentPanel;

	public void BringIn(string panelName)
	{
		BringIn(panelName, MENU_DIRECTION.Auto);
	}

	/// <summary>
	/// The direction is ignored, and panels switch at once, without EZGUI's transitions.
	/// </summary>
	public void BringIn(string panelName, MENU_DIRECTION direction)
	{
		if (CurrentPanel)
			CurrentPanel.Dismiss();
		Transform panel = transform.Find(panelName);
		if (panel == null)
			return;
		CurrentPanel = panel.GetComponent<UIPanel>();
		CurrentPanel.BringIn();
	}

	public void BringInImmediate(string panelName)
	{
		BringIn(panelName);
	}

	public void Dismiss(MENU_DIRECTION direction)
	{
		if (CurrentPanel)
			CurrentPanel.Dismiss();
		CurrentPanel = null;
	}
}
