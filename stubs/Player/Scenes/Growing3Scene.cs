// Stand-in for the scene file of the third Growing chapter (Unity engine's scene data): a timed title
// node that waits for the start button, then the intro, whose button (on its canvas) starts the first
// of three jigsaws shown in turn where the intro stands, each with its caption (and one more). Once
// they are solved the strip scrolls from the intro down to the outro with the end button.
using Levels.Growing3;
using Puzzles.Jigsaw;
using Renmelor.CSM;
using UnityEngine;
using UnityEditor.Events;
using UnityEngine.UI;

public static class Growing3Scene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<Growing3Level>(roots);
        var intro = SceneFile.Add(level, "intro", typeof(ContentNode));
        PuzzleScenes.Point(level, "_intro", intro.transform);
        intro.transform.position = Vector3.down * 1.2f;
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        SceneFile.Sequence(sequence, SceneFile.Add(sequence, "title", typeof(ContentNode), typeof(BasicTimedContent)), intro);
        ChapterScene.Manual(sequence, 0);
        var start = SceneFile.Add(intro.transform, "startFirstPuzzle", typeof(Canvas), typeof(GraphicRaycaster), typeof(Image), typeof(Button));
        UnityEventTools.AddPersistentListener(start.GetComponent<Button>().onClick, level.StartFirstPuzzle);

        foreach (var puzzle in ChapterScene.More<JigsawPuzzle>(level, "_puzzles", 3))
        {
            ChapterScene.PushedJigsaw(puzzle).transform.position = intro.transform.position;
        }
        foreach (var caption in ChapterScene.More<GrowingLevelLabel>(level, "_captions", 4)) Renderer(caption, "_background");
        Renderer(level, "_frame");

        var outro = ((GameObject)SceneFile.Get(level, "_outro")).AddComponent<ContentNode>();
        outro.transform.position = Vector3.down * 0.8f;
        var strip = SceneFile.Add(level, "strip", typeof(StripScroller)).GetComponent<StripScroller>();
        PuzzleScenes.Point(strip, "_nodes", new ContentNode[0]);
        PuzzleScenes.Point(strip, "_startNode", intro.GetComponent<ContentNode>());
        PuzzleScenes.Point(strip, "_startMaxNode", outro);
        PuzzleScenes.Point(strip, "_endNode", null);
    }

    // The script's renderer field is a mesh renderer of its own.
    private static void Renderer(Component owner, string field)
    {
        PuzzleScenes.Point(owner, field, SceneFile.Add(owner, field.TrimStart('_'), typeof(MeshRenderer)).GetComponent<MeshRenderer>());
    }
}
