// Stand-in for the scene file of the Drifting chapter (Unity engine's scene data): a timed title node
// that waits for the start button, then the jigsaw's own node below it, whose pieces (pushed apart)
// drift off until gathered within the designer's solution distance; its region bounds the drift.
using Levels.Drifting;
using Puzzles.Jigsaw;
using Renmelor.CSM;
using UnityEngine;

public static class DriftingScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<DriftingLevel>(roots);
        var puzzle = (JigsawPuzzle)SceneFile.Get(level, "_puzzle");
        ChapterScene.PushedJigsaw(puzzle);
        puzzle.transform.position = Vector3.down * 1.2f;
        PuzzleScenes.Point(level, "_cameraRegion", puzzle.GetComponent<CameraRegionComponent>());
        SceneFile.Set(level, "_solutionDistance", 0.1f);

        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        SceneFile.Sequence(sequence, SceneFile.Add(sequence, "title", typeof(ContentNode), typeof(BasicTimedContent)), puzzle.gameObject);
        ChapterScene.Manual(sequence, 0);
    }
}
