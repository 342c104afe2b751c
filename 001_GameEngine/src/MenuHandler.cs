using UnityEngine;

/// <summary>
/// The menus over a match: the pause menu and the result.
/// </summary>
public class MenuHandler : MonoBehaviour
{
	public enum GAMEMENU_STATES
	{
		NONE,
		PAUSEMENU,
		RESULT
	}

	public GAMEMENU_STATES CurrentState = GAMEMENU_STATES.NONE;

	public void InitializeState(GAMEMENU_STATES state)
	{
		CurrentState = state;
		gameObject.SetActive(true);
	}

	public void Dismiss()
	{
		Uninitialize(true);
	}

	public void Uninitialize(bool hide)
	{
		CurrentState = GAMEMENU_STATES.NONE;
		if (hide)
			gameObject.SetActive(false);
	}
}
