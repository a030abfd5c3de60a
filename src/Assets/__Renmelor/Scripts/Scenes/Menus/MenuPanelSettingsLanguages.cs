/*
 * Settings panel that lists every language known to LocalizationManager as a button. Awake clones
 * the button template once per language, stacking each one a button height below the last, labels
 * it with that language's entry from the language/local term, and highlights the current language.
 * After any button is clicked, OnButtonClicked recolors all buttons against CurrentLanguage, which
 * the clicked button has already set.
 */
using System.Collections.Generic;
using I2.Loc;
using RektTransform;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanelSettingsLanguages : AbstractMenuPanel
{

    #region Serialized Fields

    [Header("UI")]
    [SerializeField] RectTransform _contentPanel;

    [Header("Buttons")]
    [SerializeField] MenuPanelSettingsLanguagesButton _buttonTemplate;

    #endregion

    List<MenuPanelSettingsLanguagesButton> _buttons;

    #region MonoBehaviour Functions
    protected override void Awake()
    {
        base.Awake();

        // Get language info
        List<string> allLanguages = LocalizationManager.GetAllLanguages();
        // The term's Languages array is read at the same index as GetAllLanguages, so entry i
        // labels language i.
        TermData languageListData = LocalizationManager.GetTermData("language/local");

        // Setup
        _buttons = new List<MenuPanelSettingsLanguagesButton>();
        float buttonHeight = _buttonTemplate.RectTransform.GetHeight();

        // Setup content panel
        _contentPanel.SetHeight(buttonHeight * (allLanguages.Count + 1));

        for (int i = 0; i < allLanguages.Count; i++)
        {

            // Used for both
            string key = allLanguages[i];

            // Make new button
            MenuPanelSettingsLanguagesButton newButton = Instantiate(_buttonTemplate, _buttonTemplate.transform.parent, true);
            // Button i sits i heights below the template's y; since the template is hidden
            // afterwards, the first clone takes its place.
            newButton.transform.SetLocalPosition(y: _buttonTemplate.transform.localPosition.y - i * buttonHeight);
            newButton.gameObject.name = "[BUTTON: Language_" + key + "]";

            // Setup
            newButton.Setup(languageListData.Languages[i].ToTitleCase(), key);
            newButton.SetActive(key == LocalizationManager.CurrentLanguage);
            newButton.OnClickEvent += OnButtonClicked;

            // Add
            _buttons.Add(newButton);
        }

        // Disable template
        _buttonTemplate.gameObject.SetActive(false);
    }

    #endregion

    void OnButtonClicked()
    {
        // Update states
        foreach (MenuPanelSettingsLanguagesButton button in _buttons)
        {
            bool active = button.LanguageKey == LocalizationManager.CurrentLanguage;
            button.SetActive(active);
        }
    }

}
