// Stand-in for the scene file of the Drifting chapter (Unity engine's scene data): a timed title node
// (where the camera starts) that waits for its start button, then the jigsaw's own node below it, at
// the scene's origin (the pieces drift in their puzzle's space, bounded by its region's box in the
// world's), whose pieces (pushed apart) drift off until gathered within the designer's solution
// distance; the end button at its foot.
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
        PuzzleScenes.Point(level, "_cameraRegion", puzzle.GetComponent<CameraRegionComponent>());
        SceneFile.Set(level, "_solutionDistance", 0.1f);

        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        var title = SceneFile.Add(sequence, "title", typeof(ContentNode), typeof(BasicTimedContent));
        title.transform.position = ((Component)SceneFile.Get(level, "_startCameraRegion")).transform.position = Vector3.up * 1.2f;
        SceneFile.Sequence(sequence, title, puzzle.gameObject);
        ((Component)SceneFile.Get(level, "_startButton")).transform.position = title.transform.position + Vector3.down * 0.35f;
        ((Component)SceneFile.Get(level, "_endButton")).transform.position = puzzle.transform.position + Vector3.down * 0.4f;
        ChapterScene.Manual(sequence, 0);
    }
}
