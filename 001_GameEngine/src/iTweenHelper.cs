using UnityEngine;

/// <summary>
/// Tweens iTween lacks.
/// </summary>
public static class iTweenHelper
{
	/// <summary>
	/// Fades an object out; as with every tween here, it ends at once and the object is hidden.
	/// </summary>
	public static void FadeOutGameObject(GameObject go, float time, float delay)
	{
		foreach (SpriteRoot sprite in go.GetComponentsInChildren<SpriteRoot>())
		{
			Color c = sprite.color;
			c.a = 0f;
			sprite.SetColor(c);
		}
	}
}
