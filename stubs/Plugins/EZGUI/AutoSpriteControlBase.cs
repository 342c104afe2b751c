// EZGUI stand-in: a control. It keeps its text, state and delegates; Press does what a press
// does: the input delegates hear a tap, then the value-changed delegates and the method set to
// be invoked are called.
using UnityEngine;

public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;
	public bool customCollider;
	public SpriteText spriteText;
	protected string text = string.Empty;
	private object data;
	private bool controlIsEnabled_ = true;
	private bool isDraggable;
	private bool isDragging;
	protected EZValueChangedDelegate changeDelegate;
	protected EZInputDelegate inputDelegate;

	public object Data
	{
		get { return data; }
		set { data = value; }
	}

	public virtual bool controlIsEnabled
	{
		get { return controlIsEnabled_; }
		set { controlIsEnabled_ = value; }
	}

	public virtual string Text
	{
		get { return text; }
		set
		{
			text = value ?? string.Empty;
			if (spriteText != null)
				spriteText.Text = text;
		}
	}

	public bool IsDraggable
	{
		get { return isDraggable; }
		set { isDraggable = value; }
	}

	public bool IsDragging
	{
		get { return isDragging; }
	}

	public void CancelDrag()
	{
		isDragging = false;
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate += del;
	}

	public void RemoveValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate -= del;
	}

	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	/// <summary>
	/// A press, as the player's finger makes it; a disabled control, or any control while input
	/// is locked, ignores it.
	/// </summary>
	public virtual void Press()
	{
		if (!controlIsEnabled || !gameObject.activeInHierarchy || UIManager.instance.blockInput)
			return;
		if (inputDelegate != null)
		{
			POINTER_INFO ptr = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = this };
			inputDelegate(ref ptr);
		}
		if (changeDelegate != null)
			changeDelegate(this);
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.SendMessage(methodToInvoke, SendMessageOptions.DontRequireReceiver);
	}
}
