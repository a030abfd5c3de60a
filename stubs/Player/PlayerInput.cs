// Stand-in for the phone's touch screen (host program): a finger put down at a screen point (or at an
// object's screen point, where the EventSystem picks that object among what its raycast finds there,
// and touches nothing when it finds it not), moved over a few frames, held still for some frames (a
// drag rests a few at its end) and lifted; or turned round an object's centre.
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
        Touch(SceneObjects.ScreenPosition(target), legs.Any(leg => leg != Vector2.zero) ? RestFrames : 0, legs);
        EngineHost.PointerTarget = null;
    }

    /// <summary>A drag on the object held still for some frames before the finger lifts (so that nothing spins on).</summary>
    public static void Drag(GameObject target, Vector2 delta, int holdFrames)
    {
        EngineHost.PointerTarget = target;
        Touch(SceneObjects.ScreenPosition(target), delta, holdFrames);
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
        EngineHost.SetTouches(new Touch
        {
            fingerId = 0, phase = phase, position = position, rawPosition = position, deltaPosition = delta,
            deltaTime = Program.FrameTime, pressure = phase == TouchPhase.Ended ? 0f : 1f, maximumPossiblePressure = 1f,
        });
        EngineHost.Step(Program.FrameTime);
    }
}
