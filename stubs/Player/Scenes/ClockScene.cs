// Stand-in for the scene file of the Clock chapter (Unity engine's scene data): the clock face sits on
// its own canvas, which the clock turns to its camera. (The timeline scene is never loaded: the level's
// loading coroutine is empty.)
using Levels.Clock;
using UnityEngine;

public static class ClockScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<ClockLevel>(roots);
        var canvas = SceneFile.Add(level, "canvas", typeof(Canvas));
        ((Component)SceneFile.Get(level, "_clock")).transform.SetParent(canvas.transform, false);
    }
}
