// Stand-in for what the chapters' scene files set on their sequences (Unity engine's scene data):
// a sequence object of its own, nodes that wait for a button rather than move on by themselves,
// and nodes whose way to the next is a custom transition the level supplies.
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
}
