using UnityEngine;

/// <summary>
/// The warning that the time of a turn runs out.
/// </summary>
public class TimeOutView : MonoBehaviour
{
	public float timeLeft;
	public bool showing;

	public void UpdateTimeLeft(float timeLeft)
	{
		this.timeLeft = timeLeft;
		showing = true;
	}

	public void Hide()
	{
		showing = false;
	}
}
