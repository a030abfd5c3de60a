// Stand-in for the scene and prefab files of the game's screens (Unity engine's scene data): the nav
// buttons that the scripts take as any AbstractNavButton, the buttons and event triggers whose calls
// the scene sets, and the places the designer gave their parts.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ScreenFiles
{
    // Each splash screen stays three seconds.
    public static void Start(GameObject[] roots)
    {
        var start = SceneFile.Root<StartScene>(roots);
        foreach (var splash in new[] { "_daldenix", "_mountains", "_headphones" }) SceneFile.Set(SceneFile.Get(start, splash), "_continueTime", 3f);
    }

    public static void Debug(GameObject[] roots)
    {
        NavButton(SceneFile.Root<DebugSceneCommandsPanel>(roots), "_exitButton", "exitButton", NavButtonState.Visible);
    }

    // The credits block scrolls as the scroll view's content; a drag on the view tells the scene.
    public static void Credits(GameObject[] roots)
    {
        var credits = SceneFile.Root<CreditsScene>(roots);
        NavButton(credits, "_continueButton", "continueButton", NavButtonState.Hidden);
        var scrollRect = (ScrollRect)SceneFile.Get(credits, "_scrollRect");
        SceneFile.Set(credits, "_scrollViewContentRect", scrollRect.content);
        ((Component)SceneFile.Get(credits, "_credits")).transform.SetParent(scrollRect.content, false);
        Trigger(scrollRect, EventTriggerType.Drag, credits.OnManuallyDragged);
    }

    // A tap on the shade behind the boxes dismisses them.
    public static void DialogueBoxUI(GameObject prefab)
    {
        var ui = prefab.GetComponent<Systems.DialogueBox.DialogueBoxUI>();
        Trigger((Component)SceneFile.Get(ui, "_fader"), EventTriggerType.PointerClick, ui.OnFaderClicked);
    }

    public static void SessionLog(GameObject[] roots)
    {
        var log = SceneFile.Root<SceneSessionUIScene>(roots);
        ((Component)SceneFile.Get(log, "_templateLogList")).transform.SetParent(((Component)SceneFile.Get(log, "_contentParent")).transform, false);
        UnityEventTools.AddPersistentListener(SceneFile.Add(log, "backButton", typeof(Button), typeof(Text)).GetComponent<Button>().onClick, log.BackToMainMenu);
        UnityEventTools.AddPersistentListener(((Component)SceneFile.Get(log, "_clearButton")).gameObject.AddComponent<Button>().onClick, log.Clear);
    }

    // The home button sits on the navigation panel, shown.
    public static void LevelUI(GameObject prefab)
    {
        var ui = prefab.GetComponent<LevelUI>();
        var home = (UINavButton)SceneFile.Get(ui, "_buttonHome");
        home.transform.SetParent(((Component)SceneFile.Get(ui, "_navigationPanel")).transform, false);
        SceneFile.Set(home, "_state", NavButtonState.Visible);
    }

    /// <summary>A level's title card (on its title panel): localized chapter and title texts over a line.</summary>
    public static void TitleCard(Component panel)
    {
        var card = SceneFile.Add(panel, "titleCard", typeof(TitleCard)).GetComponent<TitleCard>();
        foreach (var text in new[] { "_titleText", "_chapterText" })
        {
            var place = (GameObject)SceneFile.Get(card, text);
            place.AddComponent<Text>();
            place.AddComponent<I2.Loc.Localize>();
        }
        ((GameObject)SceneFile.Get(card, "_lineImage")).AddComponent<Image>();
    }

    private static void Trigger(Component target, EventTriggerType type, UnityEngine.Events.UnityAction<BaseEventData> call)
    {
        var entry = new EventTrigger.Entry { eventID = type };
        UnityEventTools.AddPersistentListener(entry.callback, call);
        target.gameObject.AddComponent<EventTrigger>().triggers.Add(entry);
    }

    /// <summary>A nav button the scene gives a script's AbstractNavButton field.</summary>
    public static void NavButton(Component owner, string field, string name, NavButtonState state)
    {
        var button = SceneFile.Add(owner, name, typeof(UINavButton)).GetComponent<UINavButton>();
        SceneFile.Set(button, "_state", state);
        SceneFile.Set(owner, field, button);
    }
}
