// Stand-in for the menu scene's file (Unity engine's scene data): the panels on the master panel that slides
// over the screen, each panel's column and the panel its back button (and the device's back key) returns
// to, and where each panel's parts stand on it, with their hit areas: home's title letters in a row near the
// top and the screen's corners (they take the hidden codes), its text buttons down the middle; about's buttons
// and links; the settings buttons down the middle, each with its text and its press movement (the vibration
// and iCloud buttons inside their rows); the language buttons' template at the top; the chapter list's rows
// inside the scroll view, stacked by the list's layout group, the act header's term; each back button
// (reusable) in the top left corner.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MenuSceneFile
{
    public static void Finish(GameObject[] roots)
    {
        var menu = SceneFile.Root<MenuScene>(roots);
        var master = (RectTransform)SceneFile.Get(menu, "_masterPanel");
        master.SetParent(((Component)SceneFile.Get(menu, "_canvas")).transform, false);
        master.anchorMin = Vector2.zero;
        master.anchorMax = Vector2.one;
        master.sizeDelta = Vector2.zero;
        Panel(menu, "_homePanel", 1, MenuScene.State.None);
        var about = Panel(menu, "_aboutPanel", 0, MenuScene.State.Home);
        Panel(menu, "_aboutCreditsPanel", 0, MenuScene.State.About);
        var settings = Panel(menu, "_settingsPanel", 2, MenuScene.State.Home);
        var languages = Panel(menu, "_settingsLanguagePanel", 2, MenuScene.State.Settings);
        var chapters = Panel(menu, "_chaptersPanel", 2, MenuScene.State.Home);

        var home = (Component)SceneFile.Get(menu, "_homePanel");
        var letters = SceneFile.Add(home, "title", typeof(MenuPanelHomeDebug)).GetComponent<MenuPanelHomeDebug>();
        ScreenFiles.Place(letters, 0f, 420f, 640f, 120f);
        float x = -360f;
        foreach (var letter in "florence") ScreenFiles.Place(Key(letters, "letter", letter, letters.OnLetterClicked), x += 80f, 0f, 80f, 120f);
        var corners = SceneFile.Add(home, "corners", typeof(MenuPanelHomeDebugCorners)).GetComponent<MenuPanelHomeDebugCorners>();
        ScreenFiles.Stretch(corners);
        foreach (var (corner, anchorX, anchorY) in new[] { ('a', 0f, 1f), ('b', 1f, 1f), ('c', 0f, 0f), ('d', 1f, 0f) })
        {
            ScreenFiles.Place(Key(corners, "corner", corner, corners.OnLetterClicked), 75f - 150f * anchorX, 75f - 150f * anchorY, 150f, 150f, anchorX, anchorY);
        }
        foreach (var (button, y) in new[] { ("_startButton", 60f), ("_continueButton", 60f), ("_newGameButton", -50f), ("_chaptersButton", -160f), ("_aboutButton", -300f), ("_settingsButton", -410f) })
        {
            var text = (Component)SceneFile.Get(home, button);
            if (text.GetComponent<Text>() == null) text.gameObject.AddComponent<Text>();
            ScreenFiles.Place(text, 0f, y, 400f, 90f);
        }

        float aboutY = 440f;
        foreach (var button in new[] { "_buttonReview", "_buttonCredits", "_buttonWebsiteMountains", "_buttonWebsiteDaldenix", "_buttonWebsiteFlorence" })
        {
            ScreenFiles.ImageButton((Component)SceneFile.Get(about, button), 0f, aboutY -= 110f, 400f, 90f);
        }
        float socialX = -375f;
        foreach (var button in new[] { "_socialButtonFacebook", "_socialButtonTwitter", "_socialButtonInstagram", "_socialButtonEmail" })
        {
            ScreenFiles.ImageButton((Component)SceneFile.Get(about, button), socialX += 150f, -340f, 130f, 110f);
        }

        float settingsY = 450f;
        foreach (var (row, label) in new[] { ("languages", "_languageButtonText"), ("sound", "_soundButtonText"), ("music", "_musicButtonText"), ("paper", "_paperEffectText"),
            ("vibration", "_vibrationText"), ("iCloud", "_iCloudText"), ("restoreData", "_restoreDataButtonText") })
        {
            var button = (Component)SceneFile.Get(settings, "_" + row + "Button");
            ScreenFiles.ImageButton(button, 0f, settingsY -= 120f, 500f, 100f);
            if (row == "vibration" || row == "iCloud")
            {
                var root = ScreenFiles.Place(((GameObject)SceneFile.Get(settings, "_" + row + "ButtonRoot")).transform, 0f, settingsY, 500f, 100f);
                button.transform.SetParent(root, false);
                ScreenFiles.Stretch(button);
            }
            button.gameObject.AddComponent<MenuPanelSettingsButton>();
            var text = (Component)SceneFile.Get(settings, label);
            text.transform.SetParent(button.transform, false);
            ScreenFiles.Stretch(text);
        }

        var language = (MenuPanelSettingsLanguagesButton)SceneFile.Get(languages, "_buttonTemplate");
        ScreenFiles.Place(language, 0f, 480f, 500f, 90f);
        ScreenFiles.Stretch((Component)SceneFile.Get(language, "_background"));
        ScreenFiles.Stretch((Component)SceneFile.Get(language, "_text"));

        var scrollRect = (ScrollRect)SceneFile.Get(chapters, "_scrollRect");
        var view = ScreenFiles.Stretch(scrollRect);
        view.sizeDelta = new Vector2(0f, -160f);
        view.anchoredPosition = new Vector2(0f, -80f);
        scrollRect.gameObject.AddComponent<Image>();
        ScreenFiles.Stretch(scrollRect.viewport);
        var list = (RectTransform)SceneFile.Get(chapters, "_scrollRectList");
        list.SetParent(scrollRect.content, false);
        foreach (var top in new[] { scrollRect.content, list })
        {
            ScreenFiles.Stretch(top);
            top.anchorMin = new Vector2(0f, 1f);
            top.pivot = new Vector2(0.5f, 1f);
        }
        list.gameObject.AddComponent<VerticalLayoutGroup>();
        list.gameObject.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        var act = (MenuPanelChaptersActRow)SceneFile.Get(chapters, "_actTemplate");
        act.transform.SetParent(list, false);
        act.gameObject.AddComponent<LayoutElement>().preferredHeight = 140f;
        var actText = (Text)SceneFile.Get(act, "_text");
        actText.GetComponent<I2.Loc.Localize>().mTerm = "general/act";
        ScreenFiles.Stretch(actText);
        var chapter = (Component)SceneFile.Get(chapters, "_rowTemplate");
        chapter.transform.SetParent(list, false);
        chapter.gameObject.AddComponent<Image>();
        chapter.gameObject.AddComponent<LayoutElement>().preferredHeight = 120f;
        ScreenFiles.Place((Component)SceneFile.Get(chapter, "_textNumber"), -290f, 0f, 80f, 100f);
        ScreenFiles.Place((Component)SceneFile.Get(chapter, "_text"), 20f, 0f, 500f, 100f);
        ScreenFiles.Place((Component)SceneFile.Get(chapter, "_checkmark"), 300f, 0f, 60f, 60f);
    }

    // A panel's place and its back button (reusable, in the top left corner): a nav button named after the
    // panel's field ("aboutBack"...).
    private static Component Panel(MenuScene menu, string field, int column, MenuScene.State previous)
    {
        var panel = (Component)SceneFile.Get(menu, field);
        panel.transform.SetParent((Transform)SceneFile.Get(menu, "_masterPanel"), false);
        SceneFile.Set(panel, "_column", column);
        SceneFile.Set(panel, "_previousPanel", previous);
        if (previous == MenuScene.State.None) return panel;
        ScreenFiles.NavButton(panel, "_backButton", field.Substring(1).Replace("Panel", "") + "Back", NavButtonState.Visible);
        var back = (Component)SceneFile.Get(panel, "_backButton");
        SceneFile.Set(back, "_isSingleUse", false);
        ScreenFiles.Place(back, 80f, -80f, 100f, 100f, 0f, 1f);
        return panel;
    }

    // A letter's button ("letterF", "cornerA"...): its click passes the letter on.
    private static Component Key(Component parent, string prefix, char letter, UnityAction<string> onLetter)
    {
        var key = SceneFile.Add(parent, prefix + char.ToUpper(letter), typeof(Button), typeof(Text));
        key.GetComponent<Text>().text = char.ToUpper(letter).ToString();
        UnityEventTools.AddStringPersistentListener(key.GetComponent<Button>().onClick, onLetter, letter.ToString());
        return key.transform;
    }
}
