// Stand-in for the scene file of the Discovery 2 chapter (Unity engine's scene data): the intro (its play
// button pressed down as it is touched), the walk's timeline and the outro in their sequence, the walk
// waiting for the next button and the outro shown a moment before the end button; the walk's road and
// camera to its right, the phone's game on a screen canvas, and how far the camera draws back for the
// music and comes in at the end.
using Levels.Discovery2;
using Levels.Minigames.Social;
using Puzzles.Timeline;
using Renmelor.CSM;
using UnityEngine;

public static class Discovery2Scene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<Discovery2Level>(roots);
        ((Component)SceneFile.Get(level, "_playButton")).gameObject.AddComponent<Discovery2LevelPlayButton>();
        var controller = (Discovery2LevelTimelineController)SceneFile.Get(level, "_controller");
        var puzzle = (TimelinePuzzle)SceneFile.Get(level, "_puzzle");
        PuzzleScenes.Point(controller, "_timelinePuzzle", puzzle);
        var outro = (ContentNode)SceneFile.Get(level, "_outro");
        outro.gameObject.AddComponent<BasicTimedContent>();
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        SceneFile.Sequence(sequence, ((Component)SceneFile.Get(level, "_intro")).gameObject, puzzle.gameObject, outro.gameObject);
        ChapterScene.Manual(sequence, 1);

        controller.transform.localPosition = puzzle.transform.localPosition = Vector3.right;
        outro.transform.localPosition = Vector3.right * 4f;
        foreach (var end in new[] { "_characterEnd", "_cameraEnd", "_musicSpawnerEndPosition" }) ((Component)SceneFile.Get(controller, end)).transform.localPosition = Vector3.right * 2f;
        ((Component)SceneFile.Get(controller, "_cameraZoom")).transform.localPosition = new Vector3(2f, 0.3f, 0f);
        SceneFile.Set(controller, "_cameraDistanceEnd", 2f);
        SceneFile.Set(controller, "_cameraDistanceZoom", 1f);
        var phone = SceneFile.Add(SceneFile.Add(controller, "PhoneCanvas", typeof(Canvas)).transform, "Phone");
        PuzzleScenes.Point(controller, "_phoneGame", SceneFile.Add(phone.transform, "phoneGame", typeof(SocialMinigame)).GetComponent<SocialMinigame>());
    }
}
