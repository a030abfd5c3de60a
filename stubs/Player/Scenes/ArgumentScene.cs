// Stand-in for the scene file of the Argument chapter (Unity engine's scene data): the intro (its
// scroller on from the start) scrolled down to the first phase, where her jigsaws (on the left) and
// his self-solving answers (on the right) alternate in their chat of bubbles (sprites); the second
// phase (her jigsaws racing his, on to the same chat) in the same place; then the tram, scrolled
// down to the flip puzzle and on to the outro, whose end button (at its foot) shows as the outro
// starts. The tram's window scrolls past and the flip's box flap sorts its sides.
using Levels.Argument;
using Puzzles.AIJigsaw;
using Puzzles.Jigsaw;
using UnityEngine;

public static class ArgumentScene
{
    private const float PanelSpacing = 1.2f;
    private const float PuzzleSpacing = 0.6f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<ArgumentLevel>(roots);
        var one = (ArgumentLevelPanelPhaseOne)SceneFile.Get(level, "_phaseOne");
        var two = (ArgumentLevelPanelPhaseTwo)SceneFile.Get(level, "_phaseTwo");
        one.transform.position = two.transform.position = Vector3.down * PanelSpacing;
        var hers = (JigsawPuzzle[])SceneFile.Get(one, "_puzzles");
        var his = (AIJigsawPuzzle[])SceneFile.Get(one, "_hisPuzzles");
        for (int i = 0; i < hers.Length; i++)
        {
            ChapterScene.PushedJigsaw(hers[i]);
            his[i].transform.localPosition = Vector3.right * PuzzleSpacing;
        }
        foreach (var puzzle in (JigsawPuzzle[])SceneFile.Get(two, "_herPuzzleTemplates")) ChapterScene.PushedJigsaw(puzzle);
        var pool = (ArgumentLevelBubblePool)SceneFile.Get(one, "_bubblePool");
        PuzzleScenes.Point(two, "_bubblePool", pool);
        foreach (var template in new[] { "_hisBubbleTemplate", "_herBubbleTemplate" }) ((Component)SceneFile.Get(pool, template)).gameObject.AddComponent<SpriteRenderer>();
        SceneFile.Set(two, "_winThreshold", 0.5f);
        var audio = (Component)SceneFile.Get(two, "_audioSubscriber");
        PuzzleScenes.Point(audio, "_puzzles", hers);
        PuzzleScenes.Point(audio, "_aiPuzzles", his);
        var intro = (ContentScroller)SceneFile.Get(level, "_introScroller");
        Scroller(intro, SceneFile.Get(level, "_introCameraRegion"), SceneFile.Get(one, "_cameraRegion"));
        SceneFile.Set(intro, "_enabledOnStart", true);

        var tram = (CameraRegionComponent)SceneFile.Get(level, "_tram");
        tram.transform.position = Vector3.down * PanelSpacing * 2;
        SceneFile.Add(tram, "window", typeof(ArgumentLevelScrollingBackground));
        var flip = (Puzzles.Flip.FlipPuzzle)SceneFile.Get(level, "_flipPuzzle");
        flip.transform.position = Vector3.down * PanelSpacing * 2.5f;
        ((Component)SceneFile.Get(flip, "_manualSide")).GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.6f, 0.01f);
        SceneFile.Add(flip, "boxFlap", typeof(ArgumentLevelBoxFlap));
        PuzzleScenes.Point((Component)SceneFile.Get(level, "_argumentFlipPuzzle"), "_puzzle", flip);
        Scroller((ContentScroller)SceneFile.Get(level, "_tramScroller"), tram, flip.GetComponent<CameraRegionComponent>());

        var outro = (ContentNode)SceneFile.Get(level, "_outro");
        outro.transform.position = Vector3.down * PanelSpacing * 3.5f;
        var end = ((Component)SceneFile.Get(level, "_endLevelButton")).gameObject.AddComponent<ArgumentLevelButton>();
        end.transform.position = outro.transform.position + Vector3.down * 0.35f;
        PuzzleScenes.Point(end, "_contentNode", outro);
        SceneFile.Set(end, "_showOnContentNodeStart", true);
    }

    private static void Scroller(ContentScroller scroller, object start, object end)
    {
        PuzzleScenes.Point(scroller, "_startRegion", start);
        PuzzleScenes.Point(scroller, "_endRegion", end);
    }
}
