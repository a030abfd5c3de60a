// Stand-in for the scene file of the Crash chapter (Unity engine's scene data): a strip of tuning
// puzzles, one under the other (the sequence pans between them), each with its picture quad and a
// tuner off its solution, then the outro, which the player scrolls down to (the "none" transition),
// whose objects (the end button among them) show once the last puzzle is solved.
using Levels.Crash;
using Puzzles.Tuning;
using UnityEngine;

public static class CrashScene
{
    private const float PanelSpacing = 1.2f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<CrashLevel>(roots);
        var puzzles = (CrashPuzzle[])SceneFile.Get(level, "_puzzles");
        var outro = (ContentNode)SceneFile.Get(level, "_outroNode");
        var nodes = new GameObject[puzzles.Length + 1];
        for (int i = 0; i < puzzles.Length; i++)
        {
            nodes[i] = puzzles[i].gameObject;
            nodes[i].transform.position = Vector3.down * PanelSpacing * i;
            var quad = SceneFile.Add(puzzles[i], "Quad", typeof(MeshRenderer));
            var tuner = SceneFile.Add(puzzles[i], "tuner", typeof(VisualTuner)).GetComponent<VisualTuner>();
            tuner.tunerRenderer = quad.GetComponent<MeshRenderer>();
            tuner.initialValue = 0.5f;
        }
        nodes[puzzles.Length] = outro.gameObject;
        outro.transform.position = Vector3.down * PanelSpacing * puzzles.Length;
        ChapterScene.Point(outro, "_cameraRegion", SceneFile.Add(outro, "cameraRegion", typeof(CameraRegionComponent)).GetComponent<CameraRegionComponent>());
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        SceneFile.Sequence(sequence, nodes);
        ChapterScene.Custom(sequence, "none", puzzles.Length - 1);

        var strip = level.GetComponent<StripScroller>();
        var contentNodes = System.Array.ConvertAll(nodes, n => n.GetComponent<ContentNode>());
        ChapterScene.Point(strip, "_nodes", contentNodes);
        ChapterScene.Point(strip, "_startNode", contentNodes[0]);
        ChapterScene.Point(strip, "_startMaxNode", contentNodes[0]);
        ChapterScene.Point(strip, "_endNode", null);

        var end = (NavButton)SceneFile.Get(level, "_endButton");
        SceneFile.Set(end, "_state", NavButtonState.Visible);
        ChapterScene.Point(level, "_outroObjectsToHide", new[] { end.gameObject });
    }
}
