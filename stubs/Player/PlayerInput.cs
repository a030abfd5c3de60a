// Stand-in for the phone's touch screen (host program): a finger put down at a screen point (or on
// an object, which the EventSystem then takes as the one hit), moved over a few frames, held still
// for some frames (none by default) and lifted.
using UnityEngine;

public static class PlayerInput
{
    private const int DragFrames = 6;

    public static void Tap(GameObject target)
    {
        Drag(target, Vector2.zero);
    }

    public static void Drag(GameObject target, Vector2 delta)
    {
        EngineHost.PointerTarget = target;
        Touch(SceneObjects.ScreenPosition(target), delta);
        EngineHost.PointerTarget = null;
    }

    public static void Touch(Vector2 position, Vector2 delta, int holdFrames = 0)
    {
        Set(TouchPhase.Began, position, Vector2.zero);
        int frames = delta == Vector2.zero ? 0 : DragFrames;
        for (int i = 1; i <= frames; i++)
        {
            Set(TouchPhase.Moved, position + delta * ((float)i / frames), delta / frames);
        }
        for (int i = 0; i < holdFrames; i++) Set(TouchPhase.Stationary, position + delta, Vector2.zero);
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
