using FMODUnity;
using Puzzles.Jigsaw;
using UnityEngine;

/// <summary>
/// Base of the puzzle tests: a level scene (its camera rig and the touch input a level brings in) that
/// a test lays a puzzle out in, with the designer values its scene file would give, then opens as a
/// loaded scene is, framing the puzzle as its level does; the framed puzzle's completions are counted.
/// </summary>
public abstract class PuzzleTest : GameTest
{
    protected readonly GameObject Scene;

    protected int Completions { get; private set; }

    protected PuzzleTest()
    {
        Scene = new GameObject("Level");
        // Kept inactive so its components start only in Open, after the test has set their fields.
        Scene.SetActive(false);
        GameCore.Init();
        LevelManager.InitInput();
        Add<LevelCamera>("LevelCamera");
    }

    protected T Add<T>(string name, Component parent = null) where T : Component
    {
        // Without a parent, the thing goes under the level root.
        return SceneFile.Add(parent ?? Scene.transform, name, typeof(T)).GetComponent<T>();
    }

    /// <summary>A UI puzzle on a world-space canvas (a thousand pixels a unit) at the origin.</summary>
    protected T AddOnCanvas<T>() where T : AbstractPuzzle
    {
        var canvas = Add<Canvas>("Canvas");
        canvas.renderMode = RenderMode.WorldSpace;
        canvas.transform.localScale = Vector3.one * 0.001f;
        return Add<T>(typeof(T).Name, canvas);
    }

    protected void Open(AbstractPuzzle framed = null)
    {
        // The count is hooked before the scene turns on, so a completion raised on start is
        // counted; each Open adds another handler, so opening the same puzzle twice counts every
        // completion twice.
        if (framed != null) framed.OnPuzzleCompleteEvent += p => Completions++;
        Scene.SetActive(true);
        // Without a framed puzzle, the camera gets an empty region.
        LevelCamera.Instance.Set(framed?.CameraRegion ?? new CameraRegion());
        // A tenth of a second lets the first frames run.
        Play(0.1f);
    }

    protected static T Get<T>(object target, string field)
    {
        // Looks a field up by name, so renaming a field breaks the tests that read it; the cast
        // throws if its value isn't a T.
        return (T)SceneFile.Get(target, field);
    }

    protected static Vector2 OnScreen(Vector3 world)
    {
        // Uses Camera.main; the conversion to Vector2 drops the depth.
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>A finger put on the thing, moved by delta and lifted: it hits what the EventSystem's raycast finds there.</summary>
    protected static void Touch(Component thing, Vector2 delta = default)
    {
        PlayerInput.Touch(OnScreen(thing.transform.position), delta);
    }

    /// <summary>A finger put on the thing, moved to the world point, held still for some frames and lifted.</summary>
    protected static void Drag(Component thing, Vector3 to, int hold = 0)
    {
        var from = OnScreen(thing.transform.position);
        // The delta is in screen pixels, from the thing's current screen point to the target's.
        PlayerInput.Touch(from, OnScreen(to) - from, hold);
    }

    protected static bool Played(Component audio, string emitter)
    {
        return Get<StudioEventEmitter>(audio, emitter).IsPlaying();
    }

    protected static Vector3 Place(JigsawPuzzlePiece piece)
    {
        // SolutionOffset is in the parent's space.
        return piece.transform.parent.TransformPoint(piece.SolutionOffset);
    }

    /// <summary>Drops each piece of the jigsaw in its place.</summary>
    protected static void Solve(JigsawPuzzle puzzle)
    {
        foreach (var piece in puzzle.Pieces)
        {
            Drag(piece, Place(piece));
            // Half a second between drops lets each piece settle.
            Play(0.5f);
        }
    }
}
