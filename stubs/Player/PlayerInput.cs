// Stand-in for the phone's touch screen (host program): a finger put down at a screen point (or at an
// object's screen point, where the EventSystem picks that object among what its raycast finds there,
// and touches nothing when it finds it not), moved over a few frames, held still for some frames (a
// drag rests a few at its end) and lifted; or turned round an object's centre; or two fingers pinched
// round the screen's centre. A thing whose centre lies just off the screen is touched at the nearest
// point on it.
using System.Linq;
using UnityEngine;

public static class PlayerInput
{
    private const int DragFrames = 6;
    private const int RestFrames = 4;

    public static void Tap(GameObject target)
    {
        Drag(target, Vector2.zero);
    }

    public static void Drag(GameObject target, params Vector2[] legs)
    {
        EngineHost.PointerTarget = target;
        Touch(OnScreen(target), legs.Any(leg => leg != Vector2.zero) ? RestFrames : 0, legs);
        EngineHost.PointerTarget = null;
    }

    /// <summary>A drag on the object held still for some frames before the finger lifts (so that nothing spins on).</summary>
    public static void Drag(GameObject target, Vector2 delta, int holdFrames)
    {
        EngineHost.PointerTarget = target;
        Touch(OnScreen(target), delta, holdFrames);
        EngineHost.PointerTarget = null;
    }

    // The point on the screen nearest the object's centre: where a finger touches what shows of a thing half off it.
    private static Vector2 OnScreen(GameObject target)
    {
        var centre = SceneObjects.ScreenPosition(target);
        return new Vector2(Mathf.Clamp(centre.x, 0f, Screen.width), Mathf.Clamp(centre.y, 0f, Screen.height));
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

    /// <summary>Two fingers put down on either side of the screen's centre, moved from one distance apart to another, then lifted.</summary>
    public static void Pinch(float fromDistance, float toDistance)
    {
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        for (int frame = 0; frame <= DragFrames + 1; frame++)
        {
            var phase = frame == 0 ? TouchPhase.Began : frame == DragFrames + 1 ? TouchPhase.Ended : TouchPhase.Moved;
            float half = Mathf.Lerp(fromDistance, toDistance, Mathf.Clamp01((frame - 1f) / (DragFrames - 1))) / 2f;
            EngineHost.SetTouches(Finger(0, phase, centre - new Vector2(half, 0f)), Finger(1, phase, centre + new Vector2(half, 0f)));
            EngineHost.Step(Program.FrameTime);
        }
    }

    // Each leg moves the finger on by its delta (back and forth, round a dial...) before it lifts.
    public static void Touch(Vector2 position, params Vector2[] legs)
    {
        Touch(position, 0, legs);
    }

    public static void Touch(Vector2 position, Vector2 delta, int holdFrames)
    {
        Touch(position, holdFrames, delta);
    }

    private static void Touch(Vector2 position, int holdFrames, params Vector2[] legs)
    {
        Set(TouchPhase.Began, position, Vector2.zero);
        foreach (var delta in legs)
        {
            int frames = delta == Vector2.zero ? 0 : DragFrames;
            for (int i = 1; i <= frames; i++)
            {
                Set(TouchPhase.Moved, position + delta * ((float)i / frames), delta / frames);
            }
            position += delta;
        }
        for (int i = 0; i < holdFrames; i++) Set(TouchPhase.Stationary, position, Vector2.zero);
        Set(TouchPhase.Ended, position, Vector2.zero);
    }

    private static void Set(TouchPhase phase, Vector2 position, Vector2 delta)
    {
        var touch = Finger(0, phase, position);
        touch.deltaPosition = delta;
        EngineHost.SetTouches(touch);
        EngineHost.Step(Program.FrameTime);
    }

    /// <summary>A touch of that finger at the screen point, in that phase.</summary>
    public static Touch Finger(int id, TouchPhase phase, Vector2 position)
    {
        return new Touch
        {
            fingerId = id, phase = phase, position = position, rawPosition = position,
            deltaTime = Program.FrameTime, pressure = phase == TouchPhase.Ended ? 0f : 1f, maximumPossiblePressure = 1f,
        };
    }
}
