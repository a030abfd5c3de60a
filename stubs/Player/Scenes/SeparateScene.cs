// Stand-in for the scene file of the Separate chapter (Unity engine's scene data): its panels down a
// strip, in their order in its sequence: the intro with its next button, the two compound jigsaws
// (two halves each, pieces pushed out of place, the next button under them) and the end node with the
// end button. The strip starts on the intro, scrolls from the start and reaches each node as it starts.
using System.Linq;
using Levels.Separate;
using UnityEngine;

public static class SeparateScene
{
    private const float PanelSpacing = 1.2f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<SeparateLevel>(roots);
        var intro = (ContentNode)SceneFile.Get(level, "_intro");
        var groups = (SeparateLevelCompoundPuzzle[])SceneFile.Get(level, "_puzzleGroups");
        var end = (ContentNode)SceneFile.Get(level, "_endLevelNode");
        var nodes = new[] { intro }.Concat(groups.Select(g => g.GetComponent<ContentNode>())).Concat(new[] { end }).ToArray();
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.position = Vector3.down * PanelSpacing * i;
        foreach (var group in groups)
        {
            foreach (var half in PuzzleScenes.Halves(group, 0.1f)) half.PushPieces(0.1f);
            ((Component)SceneFile.Get(group, "_nextButton")).transform.localPosition = Vector3.down * 0.4f;
        }
        ((Component)SceneFile.Get(level, "_introNextButton")).transform.position = intro.transform.position + Vector3.down * 0.4f;
        ((Component)SceneFile.Get(level, "_endLevelButton")).transform.position = end.transform.position;

        SceneFile.Sequence(ChapterScene.NewSequence(level), nodes.Select(n => n.gameObject).ToArray());
        var strip = (StripScroller)SceneFile.Get(level, "_stripScroller");
        PuzzleScenes.Point(strip, "_nodes", nodes.Skip(1).ToArray());
        PuzzleScenes.Point(strip, "_startNode", intro);
        PuzzleScenes.Point(strip, "_startMaxNode", null);
        PuzzleScenes.Point(strip, "_endNode", null);
        SceneFile.Set(strip, "_startEnabled", true);
    }
}
