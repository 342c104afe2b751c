using UnityEngine;

/// <summary>
/// The badge that counts what is new.
/// </summary>
public class NotificationIndicator : MonoBehaviour
{
	public int count;

	public void Show(int count)
	{
		this.count = count;
		gameObject.SetActive(count > 0);
	}
}
