using UnityEngine;

/// <summary>
/// The arrow that points at what the tutorial step asks for.
/// </summary>
public class TutorialArrow : MonoBehaviour
{
	public void PointAt(Vector3 position)
	{
		transform.position = position;
		gameObject.SetActive(true);
	}
}
