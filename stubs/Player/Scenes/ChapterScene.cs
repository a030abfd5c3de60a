// Stand-in for what the chapters' scene files set on their sequences (Unity engine's scene data):
// a sequence object of its own, nodes that wait for a button rather than move on by themselves,
// nodes whose way to the next is a custom transition the level supplies, dial puzzles with their
// frame renderer and a turn's domain for each dial, scrollers from a panel down, and fields that
// point at another object of the scene (in place of the one filled for them).
using System;
using System.Collections;
using System.Linq;
using Puzzles.Dial;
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

    /// <summary>The dial puzzle renders through a renderer of this type and has that many dials, each spanning one turn.</summary>
    public static void Dial(DialPuzzle puzzle, Type renderer, int dials = 2)
    {
        SceneFile.Set(puzzle, "_dialPuzzleRenderer", SceneFile.Add(puzzle, renderer.Name, renderer).GetComponent(renderer));
        var input = (DialPuzzleInput)SceneFile.Get(puzzle, "_dialPuzzleInput");
        var rows = (DialPuzzleInputRow[])SceneFile.Get(input, "_dials");
        Point(input, "_dials", Enumerable.Range(0, dials).Select(i => i < rows.Length ? rows[i] : SceneFile.Add(input, "dials[" + i + "]", typeof(DialPuzzleInputRow)).GetComponent<DialPuzzleInputRow>()).ToArray());
        SceneFile.Set(input, "_domains", Enumerable.Repeat(1f, dials).ToArray());
    }

    /// <summary>Points a field (or array field) at other objects of the scene; the objects filled for it under the script go.</summary>
    public static void Point(Component target, string field, object value)
    {
        var old = SceneFile.Get(target, field);
        SceneFile.Set(target, field, value);
        var kept = (value as IEnumerable ?? new[] { value }).Cast<object>().ToList();
        foreach (var filled in (old as IEnumerable ?? new[] { old }).Cast<object>().Where(o => !kept.Contains(o)))
        {
            var go = filled as GameObject ?? (filled as Component)?.gameObject;
            if (go != null && go != target.gameObject && go.transform.IsChildOf(target.transform)) UnityEngine.Object.DestroyImmediate(go);
        }
    }

    /// <summary>The panel's scroller runs from the panel's own region down to a region that far below.</summary>
    public static void Scroller(ContentScroller scroller, GameObject node, float distance)
    {
        Point(scroller, "_startRegion", SceneFile.Get(node.GetComponent<ContentNode>(), "_cameraRegion"));
        var end = (CameraRegionComponent)SceneFile.Get(scroller, "_endRegion");
        end.transform.position = node.transform.position + Vector3.down * distance;
    }
}
