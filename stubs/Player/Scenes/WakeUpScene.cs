// Stand-in for the scene file of the Wake Up chapter (Unity engine's scene data): its panels in
// order, the title card on the first. The title's button and the strip's end button (at the end of
// its strip) stand shown; the alarm's button and the pulled thing take touches on boxes the size of
// their art, the clock on a circle the size of its face; the window is last: its dial puzzle (on a node
// of its own, out of the sequence, where its scroller ends) brings up the chapter's end button below it.
// Nothing completes the money panel's node and its button has no listener, so its node is off.
using Levels.WakeUp;
using Puzzles.Dial;
using UnityEngine;

public static class WakeUpScene
{
    private const float PanelSpacing = 1.2f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<WakeUpLevel>(roots);
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        var nodes = SceneFile.Sequence(sequence,
            typeof(WakeUpLevelPanelTitle), typeof(WakeUpLevelPanelPush), typeof(WakeUpLevelPanelPull),
            typeof(WakeUpLevelPanelClock), typeof(WakeUpLevelPanelStrip), typeof(WakeUpLevelPanelMoney),
            typeof(WakeUpLevelPanelWindow));
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.position = Vector3.down * PanelSpacing * i;
        SceneFile.Set(sequence.Nodes[5], "_enabled", false);

        SceneFile.Set(SceneFile.Get(nodes[0].GetComponent<WakeUpLevelPanelTitle>(), "_button"), "_state", NavButtonState.Visible);
        ScreenFiles.TitleCard(nodes[0].transform);
        var alarm = ((Component)SceneFile.Get(SceneFile.Get(nodes[1].GetComponent<WakeUpLevelPanelPush>(), "_minigame"), "_button")).gameObject;
        alarm.AddComponent<SpriteRenderer>();
        alarm.AddComponent<BoxCollider2D>().size = Vector2.one * 0.3f;

        var pull = SceneFile.Get(nodes[2].GetComponent<WakeUpLevelPanelPull>(), "_paint");
        ((Component)SceneFile.Get(pull, "_touchable")).gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.2f;

        ((Component)SceneFile.Get(nodes[3].GetComponent<WakeUpLevelPanelClock>(), "_clock")).gameObject.AddComponent<CircleCollider2D>().radius = 0.15f;

        var strip = nodes[4].GetComponent<WakeUpLevelPanelStrip>();
        var stripButton = (Component)SceneFile.Get(strip, "_button");
        SceneFile.Set(stripButton, "_state", NavButtonState.Visible);
        stripButton.transform.position = ChapterScene.Scroller((ContentScroller)SceneFile.Get(strip, "_scroller"), nodes[4], PanelSpacing / 2f) + Vector3.down * 0.35f;
        SceneFile.Add(strip, "graphs", typeof(WakeUpLevelPanelStripScrollBehaviourGraph));
        SceneFile.Add(strip, "storeItems", typeof(WakeUpLevelPanelStripScrollBehaviourStoreItem));

        var window = nodes[6].GetComponent<WakeUpLevelPanelWindow>();
        var puzzle = (DialPuzzle)SceneFile.Get(window, "_puzzle");
        puzzle.transform.position = ChapterScene.Scroller((ContentScroller)SceneFile.Get(window, "_scroller"), nodes[6], PanelSpacing / 2f);
        var endButton = (Component)SceneFile.Get(level, "_endLevelButton");
        endButton.transform.position = puzzle.transform.position + Vector3.down * 0.35f;
        PuzzleScenes.Point(window, "_endLevelButton", endButton);
        PuzzleScenes.Dial(puzzle, typeof(WakeUpLevelPanelWindowDialRenderer), 2);
    }
}
