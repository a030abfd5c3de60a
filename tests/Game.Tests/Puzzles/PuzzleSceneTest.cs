using System;
using Levels.ImageSlicerTest;
using UnityEngine;

/// <summary>
/// Base of the puzzle tests: a level scene holding the level camera, a level that frames the
/// origin at its start (ImageSlicerTestLevel and its starting region) and the puzzle at the origin,
/// laid out with the designer values its scene file would give; the puzzle's completions are counted.
/// </summary>
public abstract class PuzzleSceneTest : GameTest
{
    protected int Completions { get; private set; }

    /// <summary>Builds the scene with the puzzle, or with the root that carries it (its controller), and plays its first frames.</summary>
    protected T Build<T>(Action<T> layout = null, Type root = null) where T : AbstractPuzzle
    {
        return Load(roots => SceneFile.Root<T>(roots), layout, root ?? typeof(T));
    }

    /// <summary>Builds the scene with a UI puzzle on a world-space canvas (a thousand pixels a unit) at the origin.</summary>
    protected T BuildOnCanvas<T>(Action<T> layout = null) where T : AbstractPuzzle
    {
        return Load(roots =>
        {
            var canvas = SceneFile.Root<Canvas>(roots);
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.transform.localScale = Vector3.one * 0.001f;
            return SceneFile.Add(canvas, typeof(T).Name, typeof(T)).GetComponent<T>();
        }, layout, typeof(Canvas));
    }

    private T Load<T>(Func<GameObject[], T> place, Action<T> layout, Type root) where T : AbstractPuzzle
    {
        T puzzle = null;
        EngineHost.RegisterScene("scene_puzzle", roots =>
        {
            puzzle = place(roots);
            layout?.Invoke(puzzle);
            puzzle.OnPuzzleCompleteEvent += p => Completions++;
        }, typeof(LevelCamera), typeof(ImageSlicerTestLevel), root);
        LoadScene("scene_puzzle");
        return puzzle;
    }

    protected static T Get<T>(object target, string field)
    {
        return (T)SceneFile.Get(target, field);
    }

    /// <summary>A finger put down where the screen shows the object (the EventSystem raycasts for what it hits), moved by delta and lifted.</summary>
    protected static void Touch(Component target, Vector2 delta = default)
    {
        PlayerInput.Touch(SceneObjects.ScreenPosition(target.gameObject), delta);
    }
}
