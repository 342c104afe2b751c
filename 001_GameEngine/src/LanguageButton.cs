/*
 * Menu button that pairs a flag sprite with a language label; Text reads and writes the label.
 */
using UnityEngine;

/// <summary>
/// Flag button / Button containing flag image and language name
/// </summary>
public class LanguageButton : MonoBehaviour
{
    [SerializeField]
    private PackedSprite _flag;
    [SerializeField]
    private UIButton _button;
    [SerializeField]
    private SpriteText _text;

    private void Awake()
    {
        gameObject.name = Translations.CurrentLanguage.ToString();
    }

    private void Start()
    {
        // Start runs after Awake and after any renaming by the creator, so the language code set
        // by LanguageMenuHandler picks the animation.
        _flag.PlayAnim(name);
    }

    public UIButton Button
    {
        get
        {
            return _button;
        }
    }

    public string Text
    {
        get
        {
            return _text.Text;
        }

        set
        {
            _text.Text = value;
        }
    }
}
