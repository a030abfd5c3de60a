using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// Plays a chapter as a player does: loads it from its row of the level list, waits for what the
/// player waits for, taps and drags what the player touches, and sees it hand on to the next chapter.
/// </summary>
public abstract class LevelTest : GameTest
{
    private LevelManagerLevel _row;

    public T Open<T>(string levelId) where T : AbstractLevel
    {
        _row = LevelManager.Instance.GetLevelInfoByID(levelId);
        LoadScene(_row.SceneID.ToString());
        var level = Find<T>();
        Assert.NotNull(level);
        return level;
    }

    /// <summary>Plays frames until the condition holds (at most the given seconds).</summary>
    protected static void Until(Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0f; t < seconds && !condition(); t += Program.FrameTime) EngineHost.Step(Program.FrameTime);
        Assert.True(condition(), "still waiting after " + seconds + " s");
    }

    /// <summary>Waits for the level's content sequence to run the panel's node.</summary>
    protected static T AwaitPanel<T>(T panel) where T : Component
    {
        var node = panel.GetComponent<ContentNode>();
        var sequence = Object.FindObjectsOfType<ContentSequence>().First(s => s.Nodes.Any(n => n.node == node));
        Until(() => sequence.CurrentNode == node && sequence.CurrentState == ContentSequence.State.Running);
        return panel;
    }

    /// <summary>Waits for the nav button to show, and taps it.</summary>
    protected static void Press(NavButton button)
    {
        Until(() => button.CanBePressed && button.isActiveAndEnabled);
        Tap(button);
    }

    /// <summary>Swipes a finger across the middle of the screen, touching nothing.</summary>
    protected static void Swipe(Vector2 delta)
    {
        PlayerInput.Touch(new Vector2(Screen.width, Screen.height) * 0.5f - delta * 0.5f, delta);
        Play(2f);
    }

    /// <summary>Drags the object to a point of the world, as the main camera shows it, and holds it there a moment before letting go.</summary>
    protected static void DragTo(Component thing, Vector3 world)
    {
        DragBy(thing, (Vector2)Camera.main.WorldToScreenPoint(world) - SceneObjects.ScreenPosition(thing.gameObject));
    }

    /// <summary>Drags the object by so many screen pixels, holds it a moment, and lets go.</summary>
    protected static void DragBy(Component thing, Vector2 delta)
    {
        var from = SceneObjects.ScreenPosition(thing.gameObject);
        var to = from + delta;
        EngineHost.PointerTarget = thing.gameObject;
        Finger(TouchPhase.Began, from, Vector2.zero);
        for (int i = 1; i <= 8; i++) Finger(TouchPhase.Moved, Vector2.Lerp(from, to, i / 8f), (to - from) / 8f);
        for (int i = 0; i < 4; i++) Finger(TouchPhase.Stationary, to, Vector2.zero);
        Finger(TouchPhase.Ended, to, Vector2.zero);
        EngineHost.PointerTarget = null;
    }

    private static void Finger(TouchPhase phase, Vector2 position, Vector2 delta)
    {
        EngineHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = position, rawPosition = position, deltaPosition = delta, deltaTime = Program.FrameTime });
        EngineHost.Step(Program.FrameTime);
    }

    /// <summary>Drags a packing item onto the middle of a shelf (or a tray's storage).</summary>
    protected static void Shelve(Component item, Component shelf)
    {
        Play(0.5f);
        DragTo(item, shelf.GetComponent<BoxCollider2D>().bounds.center);
    }

    /// <summary>Swings both flaps of the panel's box over.</summary>
    protected static void SwingBoxFlaps(Component panel)
    {
        var box = (Puzzles.Box.BoxPuzzle)SceneFile.Get(AwaitPanel(panel), "_boxPuzzle");
        DragBy((Component)SceneFile.Get(box, "_right"), new Vector2(375f, 0f));
        DragBy((Component)SceneFile.Get(box, "_left"), new Vector2(-375f, 0f));
        Until(() => box.IsSolved);
    }

    /// <summary>The level completed without a fault: recorded in the save, and the next chapter of the list loads.</summary>
    public void AssertHandedOn()
    {
        Until(() => PlayerData.Data.IsLevelComplete(_row.LevelID));
        AssertNoExceptions();
        var next = LevelManager.Instance.GetNextLevelScene(_row.SceneID);
        Until(() => ActiveScene == next.ToString());
    }
}
