using UnityEngine;

/// <summary>
/// Gives its object the texture for the current language. Art is not held here: the texture is a
/// blank placeholder named after the language.
/// </summary>
public class TextureLoader : MonoBehaviour
{
	private void Start()
	{
		Renderer target = GetComponent<Renderer>();
		if (target == null)
			return;
		if (target.material == null)
			target.material = new Material();
		target.material.mainTexture = new Texture2D(1, 1) { name = Translations.CurrentLanguage.ToString() };
	}
}
