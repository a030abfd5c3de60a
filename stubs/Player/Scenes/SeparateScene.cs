// Stand-in for the scene file of the Separate chapter (Unity engine's scene data): the intro on top, then
// two compound jigsaws (each two halves, pieces pushed out of place) and the end button's node down a
// strip that scrolls from the start. The sequence pans from the intro to the first jigsaw; the strip
// reaches each node as it starts.
using System.Linq;
using Levels.Separate;
using UnityEngine;

public static class SeparateScene
{
    private const float PanelSpacing = 1.2f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<SeparateLevel>(roots);
        var groups = (SeparateLevelCompoundPuzzle[])SceneFile.Get(level, "_puzzleGroups");
        for (int i = 0; i < groups.Length; i++)
        {
            foreach (var half in PuzzleScenes.Halves(groups[i], 0.1f)) half.PushPieces(0.1f);
            groups[i].transform.position = Vector3.down * PanelSpacing * (i + 1);
        }
        var end = (ContentNode)SceneFile.Get(level, "_endLevelNode");
        end.transform.position = Vector3.down * PanelSpacing * (groups.Length + 1);

        var intro = (ContentNode)SceneFile.Get(level, "_intro");
        SceneFile.Sequence(ChapterScene.NewSequence(level), intro.gameObject, groups[0].gameObject);
        var strip = (StripScroller)SceneFile.Get(level, "_stripScroller");
        var nodes = groups.Select(g => g.GetComponent<ContentNode>()).Concat(new[] { end }).ToArray();
        PuzzleScenes.Point(strip, "_nodes", nodes);
        PuzzleScenes.Point(strip, "_startNode", intro);
        PuzzleScenes.Point(strip, "_startMaxNode", intro);
        PuzzleScenes.Point(strip, "_endNode", null);
        SceneFile.Set(strip, "_startEnabled", true);
    }
}
