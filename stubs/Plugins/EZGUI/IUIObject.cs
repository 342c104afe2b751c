// EZGUI stand-in: a control the player can use.
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	object Data { get; set; }
	bool controlIsEnabled { get; set; }
}
