// Stand-in for the scene file of the Discovery 2 chapter (Unity engine's scene data): the intro (its play
// button pressed down as it is touched, on a box the size of its art), the walk's timeline and the outro
// in their sequence, the walk waiting for the next button (at the foot of where the camera comes in at
// the end) and the outro shown a moment before the end button (at its foot); the walk's road and
// camera to its right, the phone's game on a screen canvas, the dead battery (in the object it shows
// by, where the camera stands when it does; touched on a box the size of its art), the music's notes
// (touched on circles the size of their art) spawned from there on ahead of the camera, and how far
// the camera draws back for the music and comes in at the end.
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
        var play = ((Component)SceneFile.Get(level, "_playButton")).gameObject;
        play.AddComponent<Discovery2LevelPlayButton>();
        play.AddComponent<BoxCollider2D>().size = Vector2.one * 0.2f;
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
        foreach (var end in new[] { "_characterEnd", "_cameraEnd" }) ((Component)SceneFile.Get(controller, end)).transform.localPosition = Vector3.right * 2f;
        ((Component)SceneFile.Get(controller, "_musicSpawnerStartPosition")).transform.localPosition = Vector3.right * 0.8f;
        ((Component)SceneFile.Get(controller, "_musicSpawnerEndPosition")).transform.localPosition = Vector3.right * 1.5f;
        ((Component)SceneFile.Get(controller, "_cameraZoom")).transform.localPosition = new Vector3(2f, 0.3f, 0f);
        ((Component)SceneFile.Get(level, "_nextButton")).transform.position = ((Component)SceneFile.Get(controller, "_cameraZoom")).transform.position + Vector3.down * 0.35f;
        ((Component)SceneFile.Get(level, "_endButton")).transform.position = outro.transform.position + Vector3.down * 0.35f;
        SceneFile.Set(controller, "_cameraDistanceEnd", 2f);
        SceneFile.Set(controller, "_cameraDistanceZoom", 1f);
        var battery = (Component)SceneFile.Get(controller, "_deadBattery");
        var shown = SceneFile.Add(controller, "deadBatteryShown");
        shown.transform.position = new Vector3(1.8f, 0f, 0f);
        PuzzleScenes.Point(battery, "_parent", shown);
        battery.transform.SetParent(shown.transform, false);
        battery.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.2f;
        var note = SceneFile.Get(SceneFile.Get(controller, "_musicSpawner"), "_notePrefab");
        ((Component)SceneFile.Get(note, "_touchable")).gameObject.AddComponent<CircleCollider2D>().radius = 0.06f;
        var phone = SceneFile.Add(SceneFile.Add(controller, "PhoneCanvas", typeof(Canvas)).transform, "Phone");
        PuzzleScenes.Point(controller, "_phoneGame", SceneFile.Add(phone.transform, "phoneGame", typeof(SocialMinigame)).GetComponent<SocialMinigame>());
    }
}
