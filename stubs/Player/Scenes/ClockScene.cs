// Stand-in for the scene file of the Clock chapter (Unity engine's scene data): the clock face (400
// canvas pixels wide) sits on its own canvas, which the clock turns to its camera; and what the
// timeline scene holds (the level loads it, then starts its puzzle): the scene's animation, which
// its animator plays along the timeline.
using Levels.Clock;
using UnityEngine;

public static class ClockScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<ClockLevel>(roots);
        var canvas = SceneFile.Add(level, "canvas", typeof(Canvas));
        var clock = (RectTransform)((Component)SceneFile.Get(level, "_clock")).transform;
        clock.SetParent(canvas.transform, false);
        clock.sizeDelta = new Vector2(400f, 400f);
        EngineHost.AddSceneObject(null, "sceneAnimation", new[] { typeof(ClockLevelSceneAnimation) });
    }
}
