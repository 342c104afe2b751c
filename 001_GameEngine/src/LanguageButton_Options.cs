/*
 * Puts the Resources material Flags/<current language> on the flag sprite and adds a TextureLoader
 * to it.
 */
using UnityEngine;

public class LanguageButton_Options : MonoBehaviour
{
    [SerializeField]
    private SimpleSprite _flag;

    private void Start()
    {
        _flag.renderer.material = Resources.Load("Flags/" + Translations.CurrentLanguage.ToString()) as Material;
        _flag.gameObject.AddComponent<TextureLoader>();
    }
}
