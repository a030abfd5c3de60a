// Stand-in for the phone's touch screen (host program): a finger put down at a screen point (or on
// an object, which the EventSystem then takes as the one hit), moved over a few frames and lifted.
using UnityEngine;

public static class PlayerInput
{
    private const int DragFrames = 6;

    public static void Tap(GameObject target)
    {
        Drag(target, Vector2.zero);
    }

    /// <summary>A finger put down on the object, moved by delta over a few frames (or as many as given: a slow drag) and lifted.</summary>
    public static void Drag(GameObject target, Vector2 delta, int frames = DragFrames)
    {
        EngineHost.PointerTarget = target;
        Touch(SceneObjects.ScreenPosition(target), delta, frames);
        EngineHost.PointerTarget = null;
    }

    /// <summary>A finger turned around the object's centre on the screen, clockwise, a turn a second.</summary>
    public static void Turn(GameObject target, float turns, float radius = 100f)
    {
        EngineHost.PointerTarget = target;
        var centre = SceneObjects.ScreenPosition(target);
        int steps = Mathf.CeilToInt(turns * 60);
        for (int i = 0; i <= steps; i++)
        {
            float angle = -i * turns * 2f * Mathf.PI / steps;
            var phase = i == 0 ? TouchPhase.Began : i == steps ? TouchPhase.Ended : TouchPhase.Moved;
            Set(phase, centre + radius * new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)), Vector2.zero);
        }
        EngineHost.PointerTarget = null;
    }

    public static void Touch(Vector2 position, Vector2 delta, int frames = DragFrames)
    {
        Set(TouchPhase.Began, position, Vector2.zero);
        if (delta == Vector2.zero) frames = 0;
        for (int i = 1; i <= frames; i++)
        {
            Set(TouchPhase.Moved, position + delta * ((float)i / frames), delta / frames);
        }
        Set(TouchPhase.Ended, position + delta, Vector2.zero);
    }

    private static void Set(TouchPhase phase, Vector2 position, Vector2 delta)
    {
        EngineHost.SetTouches(new Touch
        {
            fingerId = 0, phase = phase, position = position, rawPosition = position, deltaPosition = delta,
            deltaTime = Program.FrameTime, pressure = phase == TouchPhase.Ended ? 0f : 1f, maximumPossiblePressure = 1f,
        });
        EngineHost.Step(Program.FrameTime);
    }
}
