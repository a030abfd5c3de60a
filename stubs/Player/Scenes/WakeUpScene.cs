// Stand-in for the scene file of the Wake Up chapter (Unity engine's scene data): its panels in
// order, the title card on the first. The title's button and the strip's end button stand shown;
// the clock takes touches through its circle collider; the window is last: its dial puzzle (on a
// node of its own, out of the sequence, where its scroller ends) brings up the chapter's end button.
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
        ((Component)SceneFile.Get(SceneFile.Get(nodes[1].GetComponent<WakeUpLevelPanelPush>(), "_minigame"), "_button")).gameObject.AddComponent<SpriteRenderer>();

        ((Component)SceneFile.Get(nodes[3].GetComponent<WakeUpLevelPanelClock>(), "_clock")).gameObject.AddComponent<CircleCollider2D>();

        var strip = nodes[4].GetComponent<WakeUpLevelPanelStrip>();
        SceneFile.Set(SceneFile.Get(strip, "_button"), "_state", NavButtonState.Visible);
        ChapterScene.Scroller((ContentScroller)SceneFile.Get(strip, "_scroller"), nodes[4], PanelSpacing / 2f);
        SceneFile.Add(strip, "graphs", typeof(WakeUpLevelPanelStripScrollBehaviourGraph));
        SceneFile.Add(strip, "storeItems", typeof(WakeUpLevelPanelStripScrollBehaviourStoreItem));

        var window = nodes[6].GetComponent<WakeUpLevelPanelWindow>();
        var puzzle = (DialPuzzle)SceneFile.Get(window, "_puzzle");
        puzzle.transform.position = ChapterScene.Scroller((ContentScroller)SceneFile.Get(window, "_scroller"), nodes[6], PanelSpacing / 2f);
        PuzzleScenes.Point(window, "_endLevelButton", SceneFile.Get(level, "_endLevelButton"));
        PuzzleScenes.Dial(puzzle, typeof(WakeUpLevelPanelWindowDialRenderer), 2);
    }
}
