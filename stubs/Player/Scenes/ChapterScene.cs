// Stand-in for what the chapters' scene files set on their sequences (Unity engine's scene data):
// a sequence object of its own, nodes that wait for a button rather than move on by themselves,
// nodes whose way to the next is a custom transition the level supplies, scrollers from a panel
// down, arrays of scene objects longer than the two filled in, and panels whose UI lies on a canvas
// of their own in the world. (Puzzles are laid out as PuzzleScenes does.)
using System.Linq;
using Renmelor.CSM;
using UnityEngine;

public static class ChapterScene
{
    /// <summary>A content sequence object of the scene's own, under the level.</summary>
    public static ContentSequence NewSequence(Component level)
    {
        return SceneFile.Add(level, "ContentSequence", typeof(ContentSequence)).GetComponent<ContentSequence>();
    }

    /// <summary>These nodes stay on their panel when complete, until a button moves the sequence on.</summary>
    public static void Manual(ContentSequence sequence, params int[] nodes)
    {
        foreach (int i in nodes) SceneFile.Set(sequence.Nodes[i], "_autoContinue", false);
    }

    /// <summary>These nodes move on to the next through the level's custom transition of that id.</summary>
    public static void Custom(ContentSequence sequence, string id, params int[] nodes)
    {
        foreach (int i in nodes)
        {
            var next = sequence.Nodes[i].ToNext;
            next.type = TransitionType.Custom;
            SceneFile.Set(next.Custom, "_id", id);
        }
    }

    /// <summary>The panel's scroller runs from the panel's own region down to a region that far below (returned: what is scrolled to lies there).</summary>
    public static Vector3 Scroller(ContentScroller scroller, GameObject node, float distance)
    {
        PuzzleScenes.Point(scroller, "_startRegion", SceneFile.Get(node.GetComponent<ContentNode>(), "_cameraRegion"));
        var end = (CameraRegionComponent)SceneFile.Get(scroller, "_endRegion");
        end.transform.position = node.transform.position + Vector3.down * distance;
        return end.transform.position;
    }

    /// <summary>The array field holds that many objects: the filled ones and more made like them under the script; returns them.</summary>
    public static T[] More<T>(Component owner, string field, int count) where T : Component
    {
        var filled = (T[])SceneFile.Get(owner, field);
        var all = Enumerable.Range(0, count).Select(i => i < filled.Length ? filled[i]
            : SceneFile.Add(owner, field.TrimStart('_') + "[" + i + "]", typeof(T)).GetComponent<T>()).ToArray();
        SceneFile.Set(owner, field, all);
        return all;
    }

    /// <summary>The panel's UI lies on a canvas of its own in the world: the screen's size in canvas pixels, filling its camera region (a unit high).</summary>
    public static void WorldCanvas(Component panel)
    {
        panel.gameObject.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        panel.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        var rect = (RectTransform)panel.transform;
        rect.sizeDelta = new Vector2(Screen.width, Screen.height);
        rect.localScale = Vector3.one / Screen.height;
    }

    /// <summary>A jigsaw laid out as PuzzleScenes.Jigsaw does (pieces 0.2 wide), its pieces pushed out of place.</summary>
    public static Puzzles.Jigsaw.JigsawPuzzle PushedJigsaw(Puzzles.Jigsaw.JigsawPuzzle puzzle)
    {
        PuzzleScenes.Jigsaw(puzzle, 0.2f);
        puzzle.PushPieces(0.15f);
        return puzzle;
    }
}
