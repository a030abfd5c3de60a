/*
 * Opens the language settings and checks that the buttons match the localization manager's
 * languages in order, and that picking French changes the current language and the menu's texts.
 */
using System.Linq;
using I2.Loc;
using UnityEngine.UI;
using Xunit;

public class LanguageTests : MenuTest
{
    [Fact]
    public void EachLanguageHasItsButtonAndPickingOneShowsTheMenusInIt()
    {
        OpenMenu();
        Tap("settingsButton");
        Play(1f);
        Tap("languagesButton");
        Play(1f);
        var buttons = UnityEngine.Object.FindObjectsOfType<MenuPanelSettingsLanguagesButton>();
        Assert.Equal(LocalizationManager.GetAllLanguages(), buttons.Select(b => b.LanguageKey));
        try
        {
            Tap("[BUTTON: Language_French]");
            Assert.Equal("French", LocalizationManager.CurrentLanguage);
            Assert.Equal("Langue: Français", Named("languageButtonText").GetComponent<Text>().text);
            Assert.Equal("Réveil", Named("rowTemplate(Clone)").GetComponentInChildren<Text>().text);
        }
        finally
        {
            // The current language is global, so it is set back to English even when an assertion
            // fails, keeping later tests in English.
            LocalizationManager.CurrentLanguage = "English";
        }
        AssertNoExceptions();
    }
}
