// Stand-in for the scene file of the Crush chapter (Unity engine's scene data): three timeline
// panels in a sequence (hand, heart, money), each pushed on by its centre button, over its image.
using System.Linq;
using Levels.Crush;
using Puzzles.Timeline;
using UnityEngine;
using UnityEngine.UI;

public static class CrushScene
{
    public static void Finish(GameObject[] roots)
    {
        var sequence = ChapterScene.NewSequence(SceneFile.Root<CrushLevel>(roots));
        var nodes = SceneFile.Sequence(sequence, new[] { typeof(CrushLevelPanelRendererHand), typeof(CrushLevelPanelRendererHeart), typeof(CrushLevelPanelRendererMoney) }
            .Select(r => SceneFile.Add(sequence, r.Name, typeof(ContentNode), typeof(TimelinePuzzle), typeof(CrushLevelTimelineController), r)).ToArray());
        foreach (var node in nodes) SceneFile.Add(node.transform, "image", typeof(RawImage), typeof(CrushLevelPanelImage));
    }
}
