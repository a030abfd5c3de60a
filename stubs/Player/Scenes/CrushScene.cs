// Stand-in for the scene file of the Crush chapter (Unity engine's scene data): three timeline
// panels in a sequence (hand, heart, money), side by side a unit apart, each pushed on by its centre
// button (touched on a box the size of its art), over its image.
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
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].transform.position = Vector3.right * i;
            SceneFile.Add(nodes[i].transform, "image", typeof(RawImage), typeof(CrushLevelPanelImage));
            ((Component)SceneFile.Get(nodes[i].GetComponent<CrushLevelTimelineController>(), "_buttonCenter")).gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.2f;
        }
    }
}
