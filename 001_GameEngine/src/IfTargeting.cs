using UnityEngine;

/// <summary>
/// The marker that shows an ability waiting for its target.
/// </summary>
public class IfTargeting : MonoBehaviour
{
	public bool Animating { get; private set; }

	public void StartAnimation()
	{
		Animating = true;
	}

	public void StopAnimation()
	{
		Animating = false;
	}
}
