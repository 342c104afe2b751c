/*
 * Builds the language menu. Start refreshes the title and subtitle, then makes one button for each
 * supported translation asset under Resources/Translations and lays them out in a grid. Each
 * button calls ChangeLanguage, which switches language by the sender's game object name and
 * redraws the headers.
 */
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
    private int _column;
    private int _row;
    [SerializeField]
    private int _buttonsOnSameRow = 3;
    [SerializeField]
    private float _buttonPadding = 25f;

    private void Start()
    {
        UpdateLanguageIndicator();
        foreach (TextAsset asset in Resources.LoadAll("Translations", typeof(TextAsset)))
        {
            CreateButton(asset.name);
        }
    }

    public void ChangeLanguage(IUIObject sender)
    {
        AudioManager._PlaySfx(SFX.ButtonPressed);
        Translations.ChangeLanguage(sender.gameObject.name);
        UpdateLanguageIndicator();
    }

    private void UpdateLanguageIndicator()
    {
        _sceneSubTitle.Text = Translations.EnumToLanguage(Translations.CurrentLanguage);
        _sceneTitle.SetString();
        // Every MenuHeader in the scene reloads its fonts, not only the one in this menu.
        foreach (MenuHeader header in FindObjectsOfType<MenuHeader>())
        {
            header.UpdateFonts();
        }
    }

    private void CreateButton(string language)
    {
        // Asset names other than these six codes get no button, and each name must also be a
        // member of Languages for Enum.Parse below.
        if (language != "en_US" && language != "de_DE" && language != "zh_CN" && language != "fr_FR" && language != "it_IT" && language != "es_ES")
        {
            return;
        }

        GameObject buttonObject = Instantiate(buttonPrefab) as GameObject;
        // ChangeLanguage reads this name back as the language code.
        buttonObject.name = language;
        LanguageButton button = buttonObject.GetComponent<LanguageButton>();
        button.Text = Translations.EnumToLanguage((Languages)Enum.Parse(typeof(Languages), language));
        button.Button.AddValueChangedDelegate(new EZValueChangedDelegate(ChangeLanguage));
        buttonObject.transform.parent = transform;
        Vector3 position = new Vector3(0f, 0f, 0f);
        position.y = _buttonLocationHelper.localPosition.y - _row * _buttonPadding;
        // Columns are centred by integer division: with 3 per row and 25 padding, 3 / 2 = 1, so x
        // runs -25, 0, 25; row 1 sits 25 below the helper's y.
        position.x = -_buttonPadding * (_buttonsOnSameRow / 2) + _column * _buttonPadding;
        buttonObject.transform.localPosition = position;
        _column++;
        if (_column == _buttonsOnSameRow)
        {
            _column = 0;
            _row++;
        }
    }
}
