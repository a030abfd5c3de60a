// Stand-in for the scene file of the Crash chapter (Unity engine's scene data): a strip of tuning
// puzzles (laid out as PuzzleScenes.CrashStrip does, two tuners each), one under the other (the
// sequence pans between them), then the outro, which the player scrolls down to (the "none" transition),
// whose objects (the end button at its foot among them) show once the last puzzle is solved.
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
        PuzzleScenes.CrashStrip(level,
            new[] { typeof(BlurTunerBehaviour), typeof(DistortTunerBehaviour), typeof(PanTunerBehaviour), typeof(RadialMoveTunerBehaviour) },
            new[] { typeof(CompoundBlurTunerBehaviour), typeof(DoublePanTunerBehaviour), typeof(RotationOverTimeTunerBehaviour), typeof(SpinTunerBehaviour) });
        for (int i = 0; i < puzzles.Length; i++)
        {
            nodes[i] = puzzles[i].gameObject;
            nodes[i].transform.position = Vector3.down * PanelSpacing * i;
        }
        nodes[puzzles.Length] = outro.gameObject;
        outro.transform.position = Vector3.down * PanelSpacing * puzzles.Length;
        PuzzleScenes.Point(outro, "_cameraRegion", SceneFile.Add(outro, "cameraRegion", typeof(CameraRegionComponent)).GetComponent<CameraRegionComponent>());
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        SceneFile.Sequence(sequence, nodes);
        ChapterScene.Custom(sequence, "none", puzzles.Length - 1);

        var strip = level.GetComponent<StripScroller>();
        var contentNodes = System.Array.ConvertAll(nodes, n => n.GetComponent<ContentNode>());
        PuzzleScenes.Point(strip, "_nodes", contentNodes);
        PuzzleScenes.Point(strip, "_startNode", contentNodes[0]);
        PuzzleScenes.Point(strip, "_startMaxNode", contentNodes[0]);
        PuzzleScenes.Point(strip, "_endNode", null);

        var end = (NavButton)SceneFile.Get(level, "_endButton");
        SceneFile.Set(end, "_state", NavButtonState.Visible);
        end.transform.position = outro.transform.position + Vector3.down * 0.35f;
        PuzzleScenes.Point(level, "_outroObjectsToHide", new[] { end.gameObject });
    }
}
