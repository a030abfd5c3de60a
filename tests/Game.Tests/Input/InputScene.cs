using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A bare level scene for the input machinery's tests, as a level scene holds it: the level camera
/// rig framing the default region, the game core and touch input manager every level brings in,
/// and objects added as the scene file would add them.
/// </summary>
internal static class InputScene
{
    /// <summary>Loads the scene with these roots (the camera rig first), finish laying out the rest as its file would.</summary>
    public static LevelCamera Load(Action<GameObject[]> finish = null, params Type[] roots)
    {
        // The camera rig is always the first root, whatever other roots a test passes.
        EngineHost.RegisterScene("scene_input", finish, roots.Prepend(typeof(LevelCamera)).ToArray());
        EngineHost.LoadScene("scene_input");
        GameCore.Init();
        LevelManager.InitInput();
        // An empty region gives every test the same default framing.
        LevelCamera.Instance.Set(new CameraRegion());
        return LevelCamera.Instance;
    }

    public static T Add<T>(float x, float y, params Type[] more) where T : Component
    {
        var go = EngineHost.AddSceneObject(null, typeof(T).Name, more.Prepend(typeof(T)).ToArray());
        go.transform.position = new Vector3(x, y, 0f);
        return go.GetComponent<T>();
    }

    /// <summary>The touch events a Touchable raises, each named once, in the order first heard.</summary>
    public static List<string> Listen(Touchable touchable)
    {
        var heard = new List<string>();
        foreach (var e in typeof(Touchable).GetEvents())
        {
            // Each event name is trimmed of "On" and "Event", e.g. "OnTapEvent" (10 letters)
            // becomes Substring(2, 3) = "Tap".
            string name = e.Name.Substring(2, e.Name.Length - 7);
            // Every public Touchable event must be a TouchHandler, or AddEventHandler throws here.
            e.AddEventHandler(touchable, (TouchInputManager.TouchHandler)(t => { if (!heard.Contains(name)) heard.Add(name); }));
        }
        return heard;
    }

    /// <summary>A content scroller between its start region and an end region half a unit lower, its input turned on.</summary>
    public static ContentScroller Scroller()
    {
        // The end region sits half a unit below the start region, which is the -0.5 that the
        // camera tests expect at the end.
        Load(roots => Region(SceneFile.Root<ContentScroller>(roots), "_endRegion").transform.position = new Vector3(0f, -0.5f, 0f), typeof(ContentScroller));
        EngineHost.Play(0.1f, Program.FrameTime);
        var scroller = UnityEngine.Object.FindObjectOfType<ContentScroller>();
        scroller.SetInput(true);
        return scroller;
    }

    public static CameraRegionComponent Region(Component owner, string field)
    {
        return (CameraRegionComponent)SceneFile.Get(owner, field);
    }

    /// <summary>A finger put down at a screen point, held still for a while, then lifted.</summary>
    public static void Hold(Vector2 position, float seconds)
    {
        EngineHost.SetTouches(PlayerInput.Finger(0, TouchPhase.Began, position));
        EngineHost.Play(seconds, Program.FrameTime);
        EngineHost.SetTouches(PlayerInput.Finger(0, TouchPhase.Ended, position));
        // One more frame after lifting the finger, so that the end of the touch is processed.
        EngineHost.Step(Program.FrameTime);
    }
}
