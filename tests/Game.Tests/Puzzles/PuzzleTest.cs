using System;
using Levels.ImageSlicerTest;
using UnityEngine;

/// <summary>
/// Base of the puzzle tests: a level scene holding the level camera, a level that frames the
/// origin at its start (ImageSlicerTestLevel and its starting region) and the puzzle at the origin,
/// laid out with the designer values its scene file would give; the puzzle's completions are counted.
/// </summary>
public abstract class PuzzleTest : GameTest
{
    protected int Completions { get; private set; }

    /// <summary>Builds the scene with the puzzle, or with the root that carries it (its controller), and plays its first frames.</summary>
    protected T Build<T>(Action<T> layout = null, Type root = null) where T : AbstractPuzzle
    {
        EngineHost.RegisterScene("scene_puzzle", roots => layout?.Invoke(SceneFile.Root<T>(roots)),
            typeof(LevelCamera), typeof(ImageSlicerTestLevel), root ?? typeof(T));
        LoadScene("scene_puzzle");
        var puzzle = Find<T>();
        puzzle.OnPuzzleCompleteEvent += p => Completions++;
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
