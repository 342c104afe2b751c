using System;
using UnityEngine;

/// <summary>
/// Script to handle language change. Dynamically instantiates language button objects from the translation assets and sets up callbacks for the buttons.
/// </summary>
public class LanguageMenuHandler : MonoBehaviour
{
    public GameObject buttonPrefab;
    [SerializeField]
    private FontLoader _sceneTitle;
    [SerializeField]
    private SpriteText _sceneSubTitle;
    [SerializeField]
    private Transform _buttonLocationHelper;
    private int _button;
    private int _row;
    [SerializeField]
    private int _buttonsOnSameRow = 3;
    [SerializeField]
    private float _buttonPadding = 25f;

    private void Start()
    {
        UpdateLanguageIndicator();
        foreach (UnityEngine.Object obj in Resources.LoadAll("Translations", typeof(TextAsset)))
        {
            TextAsset temp = (TextAsset)obj;
            CreateButton(temp.name);
        }
    }

    public void ChangeLanguage(IUIObject sender)
    {
        AudioManager._PlaySfx(SFX.ButtonPressed);
        // The button object's name is the language code set in CreateButton, so the name is what
        // selects the language.
        Translations.ChangeLanguage(sender.gameObject.name);
        UpdateLanguageIndicator();
    }

    private void UpdateLanguageIndicator()
    {
        _sceneSubTitle.Text = Translations.EnumToLanguage(Translations.CurrentLanguage);
        _sceneTitle.SetString();
        foreach (MenuHeader a in FindObjectsOfType<MenuHeader>())
        {
            a.UpdateFonts();
        }
    }

    private void CreateButton(string language)
    {
        // Only these six translation assets get a button; any other asset in the folder is skipped
        // and takes no grid slot.
        if (language != "en_US" && language != "de_DE" && language != "zh_CN" && language != "fr_FR" && language != "it_IT" && language != "es_ES")
        {
            return;
        }

        GameObject a = Instantiate(buttonPrefab) as GameObject;
        a.name = language;
        LanguageButton b = a.GetComponent<LanguageButton>();
        // The asset name must match a Languages enum member, or Enum.Parse throws.
        b.Text = Translations.EnumToLanguage((Languages)Enum.Parse(typeof(Languages), language));
        b.Button.AddValueChangedDelegate(new EZValueChangedDelegate(ChangeLanguage));
        a.transform.parent = transform;
        Vector3 c = new Vector3(0f, 0f, 0f);
        c.y = _buttonLocationHelper.localPosition.y - _row * _buttonPadding;
        // Rows are centred on the middle slot. With 3 per row and padding 25, x runs -25, 0, 25;
        // the integer division means an even count sits off-centre.
        c.x = -_buttonPadding * (_buttonsOnSameRow / 2) + _button * _buttonPadding;
        a.transform.localPosition = c;
        _button++;
        // Wrap to the next row after the last slot, and each row moves down by one padding step.
        if (_button == _buttonsOnSameRow)
        {
            _button = 0;
            _row++;
        }
    }
}
