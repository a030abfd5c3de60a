// Stand-in for the scene and prefab files of the game's screens (Unity engine's scene data): the nav
// buttons that the scripts take as any AbstractNavButton, the buttons and event triggers whose calls
// the scene sets, and the places the designer gave their parts on the screen's canvas, with their hit
// areas (an image on each button, or its text); an overlay's full-screen image takes touches only under
// a canvas group that its code lets block while it shows (a shade, a fader), or none at all.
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

    // The commands down the middle (the toggle's text on its button), the exit button (reusable) in the top left
    // corner, the misc panel's button under them and its face above them, the audio settings and the version below.
    public static void Debug(GameObject[] roots)
    {
        var commands = SceneFile.Root<DebugSceneCommandsPanel>(roots);
        var misc = SceneFile.Root<DebugSceneMiscPanel>(roots);
        var audio = SceneFile.Root<DebugSceneAudioSettings>(roots);
        var version = SceneFile.Root<DebugSceneVersionNumber>(roots);
        OnCanvas(commands, misc, audio, version);
        Stretch(commands);
        Stretch(misc);
        NavButton(commands, "_exitButton", "exitButton", NavButtonState.Visible);
        var exit = (Component)SceneFile.Get(commands, "_exitButton");
        SceneFile.Set(exit, "_isSingleUse", false);
        Place(exit, 80f, -80f, 100f, 100f, 0f, 1f);
        float y = 370f;
        foreach (var button in new[] { "_unlockLevelsButton", "_resetDataButton", "_toggleUiButton" }) ImageButton((Component)SceneFile.Get(commands, button), 0f, y -= 120f, 500f, 100f);
        var toggleText = (Component)SceneFile.Get(commands, "_toggleUiText");
        toggleText.transform.SetParent(((Component)SceneFile.Get(commands, "_toggleUiButton")).transform, false);
        Stretch(toggleText);
        ImageButton((Component)SceneFile.Get(misc, "_saveButterflyButton"), 0f, -110f, 500f, 100f);
        Place(SceneFile.Add(misc, "face", typeof(Image), typeof(DebugSceneFaceRotator)).transform, 0f, 450f, 200f, 200f);
        Stretch(Place(audio, 0f, -330f, 600f, 200f).GetComponentInChildren<Text>());
        Place(version, 0f, 70f, 400f, 60f, 0.5f, 0f);
    }

    // The credits block scrolls as the scroll view's content, taller than the view from the start; a drag on
    // the view tells the scene; continue waits at the foot of the screen.
    public static void Credits(GameObject[] roots)
    {
        var credits = SceneFile.Root<CreditsScene>(roots);
        NavButton(credits, "_continueButton", "continueButton", NavButtonState.Hidden);
        var scrollRect = (ScrollRect)SceneFile.Get(credits, "_scrollRect");
        SceneFile.Set(credits, "_scrollViewContentRect", scrollRect.content);
        ((Component)SceneFile.Get(credits, "_credits")).transform.SetParent(scrollRect.content, false);
        Trigger(scrollRect, EventTriggerType.Drag, credits.OnManuallyDragged);

        var continueButton = (Component)SceneFile.Get(credits, "_continueButton");
        OnCanvas((Component)SceneFile.Get(credits, "_mainPanel"), scrollRect, continueButton);
        Stretch((Component)SceneFile.Get(credits, "_mainPanel"));
        Stretch(scrollRect).gameObject.AddComponent<Image>();
        Stretch(scrollRect.viewport);
        var content = Stretch(scrollRect.content);
        content.anchorMin = new Vector2(0f, 1f);
        content.pivot = new Vector2(0.5f, 1f);
        content.sizeDelta = new Vector2(0f, 3000f);
        Place(continueButton, 0f, 110f, 100f, 100f, 0.5f, 0f);
    }

    // The saved collage in its frame is the butterfly button, in the upper half, with the panel that shows behind
    // it when it is zoomed; the links in a row, review and continue below; the fader over all.
    public static void End(GameObject[] roots)
    {
        var end = SceneFile.Root<EndScene>(roots);
        var social = (GameObject)SceneFile.Get(end, "_socialPanel");
        var panel = (Component)SceneFile.Get(end, "_butterflyPanel");
        var zoom = (Component)SceneFile.Get(end, "_butterflyScaleContainer");
        var frame = (Component)SceneFile.Get(end, "_butterflyFrameCanvasGroup");
        var button = (Component)SceneFile.Get(end, "_butterflyButton");
        var fader = (Component)SceneFile.Get(end, "_fader");
        OnCanvas(social.transform, panel, zoom, fader);
        Stretch(social.transform);
        float x = -300f;
        foreach (var link in new[] { "_buttonSocialFacebook", "_buttonSocialTwitter", "_buttonSocialInstagram", "_buttonSocialEmail" })
        {
            var linkButton = (Component)SceneFile.Get(end, link);
            linkButton.transform.SetParent(social.transform, false);
            ImageButton(linkButton, x += 150f, -330f, 120f, 120f);
        }
        foreach (var (field, y) in new[] { ("_buttonReview", -470f), ("_buttonContinue", -580f) })
        {
            var below = (Component)SceneFile.Get(end, field);
            below.transform.SetParent(social.transform, false);
            ImageButton(below, 0f, y, 400f, 90f);
        }
        Stretch(panel).gameObject.AddComponent<Image>();
        Place(zoom, 0f, 250f, 300f, 300f);
        foreach (var part in new[] { frame, button })
        {
            part.transform.SetParent(zoom.transform, false);
            Stretch(part);
        }
        frame.gameObject.AddComponent<Image>();
        var image = (Component)SceneFile.Get(end, "_butterflyImage");
        image.transform.SetParent(button.transform, false);
        Stretch(image);
        Stretch(fader).gameObject.AddComponent<Image>();
    }

    // The shade over the screen takes touches only while a box is open (its canvas group), and a tap on it
    // dismisses the boxes; each box stands in the middle, its message above its buttons, which its layout
    // group stacks down the box.
    public static void DialogueBoxUI(GameObject prefab)
    {
        var ui = prefab.GetComponent<Systems.DialogueBox.DialogueBoxUI>();
        var canvas = ((Component)SceneFile.Get(ui, "_canvasScaler")).GetComponent<Canvas>();
        canvas.sortingOrder = 10;
        var fader = (Component)SceneFile.Get(ui, "_fader");
        fader.transform.SetParent(canvas.transform, false);
        Stretch(fader).gameObject.AddComponent<Image>();
        Trigger(fader, EventTriggerType.PointerClick, ui.OnFaderClicked);
        DialogueBox((Component)SceneFile.Get(ui, "_dialogueBoxPortraitTemplate"), canvas.transform, 600f);
        DialogueBox((Component)SceneFile.Get(ui, "_dialogueBoxLandscapeTemplate"), canvas.transform, 900f);
    }

    private static void DialogueBox(Component box, Transform canvas, float width)
    {
        box.transform.SetParent(canvas, false);
        Place(box, 0f, 0f, width, 440f).gameObject.AddComponent<Image>();
        Place((Component)SceneFile.Get(box, "_messageText"), 0f, 120f, width - 60f, 140f);
        var buttons = SceneFile.Add(box, "buttons", typeof(VerticalLayoutGroup));
        buttons.GetComponent<VerticalLayoutGroup>().spacing = 20f;
        Place(buttons.transform, 0f, -90f, 400f, 200f);
        var template = (Component)SceneFile.Get(box, "_buttonTemplate");
        template.transform.SetParent(buttons.transform, false);
        template.gameObject.AddComponent<Image>();
        template.gameObject.AddComponent<LayoutElement>().preferredHeight = 90f;
        Stretch((Component)SceneFile.Get(template, "_label"));
    }

    // The back and clear texts are buttons in the top corners; the playthroughs are listed below them, each a
    // header over its rows (number, chapter, time and result in columns), stacked by their layout groups.
    public static void SessionLog(GameObject[] roots)
    {
        var log = SceneFile.Root<SceneSessionUIScene>(roots);
        var content = (Component)SceneFile.Get(log, "_contentParent");
        var group = (Component)SceneFile.Get(log, "_templateLogList");
        group.transform.SetParent(content.transform, false);
        var back = SceneFile.Add(log, "backButton", typeof(Button), typeof(Text));
        UnityEventTools.AddPersistentListener(back.GetComponent<Button>().onClick, log.BackToMainMenu);
        var clear = (Text)SceneFile.Get(log, "_clearButton");
        UnityEventTools.AddPersistentListener(clear.gameObject.AddComponent<Button>().onClick, log.Clear);

        OnCanvas(back.transform, clear, content);
        Place(back.transform, 110f, -70f, 160f, 80f, 0f, 1f);
        back.GetComponent<Text>().text = "Back";
        Place(clear, -110f, -70f, 160f, 80f, 1f, 1f);
        clear.text = "Clear";
        var list = Stretch(content);
        list.anchorMin = new Vector2(0f, 1f);
        list.pivot = new Vector2(0.5f, 1f);
        list.anchoredPosition = new Vector2(0f, -140f);
        foreach (var stack in new[] { content, group })
        {
            stack.gameObject.AddComponent<VerticalLayoutGroup>();
            stack.gameObject.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        ((Component)SceneFile.Get(group, "_header")).gameObject.AddComponent<LayoutElement>().preferredHeight = 80f;
        var row = (Component)SceneFile.Get(group, "_templateLog");
        row.gameObject.AddComponent<LayoutElement>().preferredHeight = 50f;
        foreach (var (column, x, width) in new[] { ("_number", -300f, 80f), ("_level", -120f, 280f), ("_time", 110f, 180f), ("_status", 270f, 140f) })
        {
            Place((Component)SceneFile.Get(row, column), x, 0f, width, 50f);
        }
    }

    // The level UI's canvas: the home button (shown, reusable) in the top left corner of the navigation panel;
    // the tips (text that takes no touches), the fader and the crossfader over the screen, drawn only while
    // their code shows them, taking no touches.
    public static void LevelUI(GameObject prefab)
    {
        var ui = prefab.GetComponent<LevelUI>();
        prefab.AddComponent<Canvas>();
        var navigation = (Component)SceneFile.Get(ui, "_navigationPanel");
        Stretch(navigation);
        var home = (UINavButton)SceneFile.Get(ui, "_buttonHome");
        home.transform.SetParent(navigation.transform, false);
        SceneFile.Set(home, "_state", NavButtonState.Visible);
        SceneFile.Set(home, "_isSingleUse", false);
        Place(home, 80f, -80f, 100f, 100f, 0f, 1f);
        var tips = (Component)SceneFile.Get(ui, "_tipManager");
        Stretch(tips);
        Stretch((Component)SceneFile.Get(tips, "_tipTemplate")).GetComponent<Text>().raycastTarget = false;
        foreach (var effect in new[] { "_faderImage", "_crossfaderImage" })
        {
            var image = (Graphic)SceneFile.Get(ui, effect);
            Stretch(image);
            image.raycastTarget = false;
        }
    }

    // The loading screen's canvas, over every other: its background lies under the canvas group that its code
    // fades, and lets block touches only while it covers the old scene.
    public static void LoadingScreen(GameObject prefab)
    {
        var screen = prefab.GetComponent<RenmelorLoadingScreen>();
        prefab.AddComponent<Canvas>().sortingOrder = 100;
        var group = Stretch((Component)SceneFile.Get(screen, "_canvasGroup"));
        var background = (Component)SceneFile.Get(screen, "_background");
        background.transform.SetParent(group, false);
        Stretch(background);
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

    // The scene's screen-space canvas (a top-level object of the scene file), holding these parts.
    private static void OnCanvas(params Component[] parts)
    {
        var canvas = new GameObject("canvas").AddComponent<Canvas>().transform;
        foreach (var part in parts)
        {
            part.gameObject.AddComponent<RectTransform>();
            part.transform.SetParent(canvas, false);
        }
    }

    /// <summary>Places a UI part on its parent's rect: its centre moved by x,y from the anchor point (0..1 across the parent), of that size.</summary>
    public static RectTransform Place(Component part, float x, float y, float width, float height, float anchorX = 0.5f, float anchorY = 0.5f)
    {
        var rect = part.gameObject.AddComponent<RectTransform>();
        rect.anchorMin = rect.anchorMax = new Vector2(anchorX, anchorY);
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.sizeDelta = new Vector2(width, height);
        rect.anchoredPosition = new Vector2(x, y);
        return rect;
    }

    /// <summary>Stretches a UI part over its parent's rect.</summary>
    public static RectTransform Stretch(Component part)
    {
        var rect = part.gameObject.AddComponent<RectTransform>();
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.sizeDelta = rect.anchoredPosition = Vector2.zero;
        return rect;
    }

    /// <summary>A button's hit area: an image over its rect, placed so.</summary>
    public static void ImageButton(Component button, float x, float y, float width, float height)
    {
        button.gameObject.AddComponent<Image>();
        Place(button, x, y, width, height);
    }
}
