// Stand-in for the menu scene's file (Unity engine's scene data): the panels on the master panel that slides
// over the screen, each panel's column and the panel its back button (and the device's back key) returns
// to, the title's letters and the screen's corners that take the hidden codes, the chapter list's rows
// inside the scroll view, the act header's term, and the vibration and iCloud buttons inside their rows.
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
        Panel(menu, "_aboutPanel", 0, MenuScene.State.Home);
        Panel(menu, "_aboutCreditsPanel", 0, MenuScene.State.About);
        var settings = Panel(menu, "_settingsPanel", 2, MenuScene.State.Home);
        Panel(menu, "_settingsLanguagePanel", 2, MenuScene.State.Settings);
        var chapters = Panel(menu, "_chaptersPanel", 2, MenuScene.State.Home);

        var home = (Component)SceneFile.Get(menu, "_homePanel");
        var letters = SceneFile.Add(home, "title", typeof(MenuPanelHomeDebug)).GetComponent<MenuPanelHomeDebug>();
        foreach (var letter in "florenc") Key(letters, "letter", letter, letters.OnLetterClicked);
        var corners = SceneFile.Add(home, "corners", typeof(MenuPanelHomeDebugCorners)).GetComponent<MenuPanelHomeDebugCorners>();
        foreach (var corner in "abcd") Key(corners, "corner", corner, corners.OnLetterClicked);

        var scrollRect = (ScrollRect)SceneFile.Get(chapters, "_scrollRect");
        var list = (RectTransform)SceneFile.Get(chapters, "_scrollRectList");
        list.SetParent(scrollRect.content, false);
        var act = (MenuPanelChaptersActRow)SceneFile.Get(chapters, "_actTemplate");
        act.transform.SetParent(list, false);
        ((Component)SceneFile.Get(chapters, "_rowTemplate")).transform.SetParent(list, false);
        ((Text)SceneFile.Get(act, "_text")).GetComponent<I2.Loc.Localize>().mTerm = "general/act";

        foreach (var row in new[] { "vibration", "iCloud" })
        {
            var button = (Component)SceneFile.Get(settings, "_" + row + "Button");
            button.transform.SetParent(((GameObject)SceneFile.Get(settings, "_" + row + "ButtonRoot")).transform, false);
        }
    }

    // A panel's place and its back button: a nav button named after the panel's field ("aboutBack"...).
    private static Component Panel(MenuScene menu, string field, int column, MenuScene.State previous)
    {
        var panel = (Component)SceneFile.Get(menu, field);
        panel.transform.SetParent((Transform)SceneFile.Get(menu, "_masterPanel"), false);
        SceneFile.Set(panel, "_column", column);
        SceneFile.Set(panel, "_previousPanel", previous);
        if (previous != MenuScene.State.None) ScreenFiles.NavButton(panel, "_backButton", field.Substring(1).Replace("Panel", "") + "Back", NavButtonState.Visible);
        return panel;
    }

    // A letter's button ("letterF", "cornerA"...): its click passes the letter on.
    private static void Key(Component parent, string prefix, char letter, UnityAction<string> onLetter)
    {
        var key = SceneFile.Add(parent, prefix + char.ToUpper(letter), typeof(Button), typeof(Text));
        key.GetComponent<Text>().text = char.ToUpper(letter).ToString();
        UnityEventTools.AddStringPersistentListener(key.GetComponent<Button>().onClick, onLetter, letter.ToString());
    }
}
