// Stand-in for the scene file of the Fragments chapter (Unity engine's scene data): the year card on
// top, then four jigsaws (pieces pushed out of place) with their borders down a strip, and the end
// button (with its own node) below them. The sequence pans from the year card to the first jigsaw;
// the strip reaches each jigsaw's node as it starts, and the end button's last.
using System.Linq;
using Levels.Fragments;
using Puzzles.Jigsaw;
using UnityEngine;

public static class FragmentsScene
{
    private const float PanelSpacing = 1.2f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<FragmentsLevel>(roots);
        var puzzles = ChapterScene.More<JigsawPuzzle>(level, "_puzzles", 4);
        var borders = ChapterScene.More<Transform>(level, "_borders", 4);
        for (int i = 0; i < puzzles.Length; i++)
        {
            ChapterScene.PushedJigsaw(puzzles[i]).transform.position = borders[i].position = Vector3.down * PanelSpacing * (i + 1);
        }
        var end = (NavButton)SceneFile.Get(level, "_endButton");
        end.transform.position = Vector3.down * PanelSpacing * (puzzles.Length + 1);

        var yearCard = (ContentNode)SceneFile.Get(level, "_yearCard");
        SceneFile.Sequence((ContentSequence)SceneFile.Get(level, "_contentSequence"), yearCard.gameObject, puzzles[0].gameObject);
        var strip = (StripScroller)SceneFile.Get(level, "_stripScroller");
        var nodes = puzzles.Select(p => p.GetComponent<ContentNode>()).Concat(new[] { end.GetComponent<ContentNode>() }).ToArray();
        PuzzleScenes.Point(strip, "_nodes", nodes);
        PuzzleScenes.Point(strip, "_startNode", yearCard);
        PuzzleScenes.Point(strip, "_startMaxNode", nodes[0]);
        PuzzleScenes.Point(strip, "_endNode", null);
    }
}
