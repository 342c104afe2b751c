// EZGUI stand-in: the manager of the controls: whether input is locked, which control has the
// focus and which panel was brought in last. It belongs to the scene, so each level starts with
// input unlocked.
using UnityEngine;

public class UIManager : MonoBehaviour
{
	private static UIManager instance_;
	public bool blockInput;
	public IUIObject FocusObject;
	private Object currentState;

	public static UIManager instance
	{
		get
		{
			if (!instance_)
			{
				instance_ = new GameObject("UIManager").AddComponent<UIManager>();
			}
			return instance_;
		}
	}

	public void LockInput()
	{
		blockInput = true;
	}

	public void UnlockInput()
	{
		blockInput = false;
	}

	public void UnlockInput(bool clearFocus)
	{
		blockInput = false;
		if (clearFocus)
			FocusObject = null;
	}

	/// <summary>
	/// The panel a panel manager brought in last; the UIManager itself before any.
	/// </summary>
	public Object GetCurrentState()
	{
		return currentState ? currentState : this;
	}

	internal void SetCurrentState(Object state)
	{
		currentState = state;
	}
}
