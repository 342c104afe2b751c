using UnityEngine;

/// <summary>
/// The glow around a unit the player can use.
/// </summary>
public class HighlightMiniCard : MonoBehaviour
{
	public bool Visible { get; private set; }

	public void SetVisible(bool visible)
	{
		Visible = visible;
		gameObject.SetActive(visible);
	}
}
