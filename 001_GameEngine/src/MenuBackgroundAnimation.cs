using UnityEngine;

/// <summary>
/// The moving background of the menus; it stops while a view covers it.
/// </summary>
public class MenuBackgroundAnimation : MonoBehaviour
{
	public bool Animate = true;
}
