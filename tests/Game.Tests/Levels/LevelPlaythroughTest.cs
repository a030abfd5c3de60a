using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the chapters' tests: a chapter entered from its row in the chapter select, its panels
/// played by touches, and the hand-over to the next chapter checked.
/// </summary>
public abstract class LevelPlaythroughTest : GameTest
{
    /// <summary>
    /// Opens the chapter select, swipes its list up until the chapter's row shows and taps it (the chapters
    /// before it complete in the save; the first, whose row the menu shows only once one is done, from the
    /// start button), and waits for the chapter.
    /// </summary>
    protected static void EnterChapter(Scenes scene)
    {
        // TakeWhile stops at the chapter's own entry, so only the chapters before it are marked
        // done. A scene missing from the list would mark every chapter done.
        foreach (var level in LevelManager.Instance.Levels.TakeWhile(l => l.SceneID != scene)) PlayerData.Data.SetLevelComplete(level.LevelID);
        LoadScene("scene_menu");
        Play(1f);
        // The first chapter's row is shown only once a chapter is done, so the first chapter is
        // entered from the start button instead.
        if (LevelManager.Instance.Levels[0].SceneID == scene)
        {
            Tap("startButton");
            // The chapter counts as entered only once its scene is active and the loading screen
            // is gone.
            PlayUntil(() => ActiveScene == scene.ToString() && Find<LoadingScreen>() == null);
            return;
        }
        Tap("chaptersButton");
        Play(1f);
        var row = UnityEngine.Object.FindObjectsOfType<MenuPanelChaptersRow>().First(r => r.Level != null && r.Level.SceneID == scene);
        // Swipe up at most 20 times, while the row sits below 150 on screen.
        for (int i = 0; i < 20 && SceneObjects.ScreenPosition(row.gameObject).y < 150f; i++)
        {
            PlayerInput.Touch(new Vector2(Screen.width / 2f, 400f), new Vector2(0f, 500f), 4);
            Play(0.5f);
        }
        Tap(row);
        PlayUntil(() => ActiveScene == scene.ToString() && Find<LoadingScreen>() == null);
    }

    /// <summary>Plays frames until the condition holds (failing after the given seconds).</summary>
    protected static void PlayUntil(Func<bool> condition, float seconds = 60f)
    {
        // t counts simulated frame time, not wall time. The condition is checked before each step,
        // so a condition that already holds plays no frames.
        for (float t = 0; !condition(); t += Program.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            EngineHost.Step(Program.FrameTime);
        }
    }

    /// <summary>Finds the panel (or takes the one given) and waits for the sequence to bring it up (its node started, the camera at rest on it).</summary>
    protected static T Reach<T>(T panel = null) where T : Component
    {
        panel = panel ?? Find<T>();
        PlayUntil(() => panel.GetComponent<ContentNode>().CurrentState == ContentNode.State.Started);
        return panel;
    }

    /// <summary>Waits for the nav button to be shown, then taps it.</summary>
    protected static void TapWhenShown(NavButton button)
    {
        // The button must be both pressable and active in the hierarchy. Either alone is not
        // enough.
        PlayUntil(() => button.CanBePressed && button.gameObject.activeInHierarchy);
        Tap(button);
    }

    /// <summary>The value of a serialized field as the scene holds it.</summary>
    protected static T Field<T>(object target, string field)
    {
        // A wrong T fails at the cast with an invalid-cast error rather than yielding a default.
        return (T)SceneFile.Get(target, field);
    }

    /// <summary>Swipes up from the bottom of the screen (scrolling down the strip; or left: across it) until the condition holds.</summary>
    protected static void ScrollUntil(Func<bool> condition, bool across = false)
    {
        // At most 10 swipes of 700 pixels each, starting from (375, 60).
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < 10, "scrolled to no end");
            PlayerInput.Touch(new Vector2(375, 60), across ? new Vector2(-700, 0) : new Vector2(0, 700));
        }
    }

    /// <summary>Once its dials have slid in, turns each by the drag that lines its picture up (the offset the player sees), held still before lifting.</summary>
    protected static void SolveDials(Puzzles.Dial.DialPuzzle puzzle)
    {
        var rows = Field<Puzzles.Dial.DialPuzzleInputRow[]>(Field<Puzzles.Dial.DialPuzzleInput>(puzzle, "_dialPuzzleInput"), "_dials");
        // The last row being active is what counts as every dial having slid in.
        PlayUntil(() => puzzle.DialValues != null && rows[rows.Length - 1].gameObject.activeInHierarchy);
        Play(2f);
        for (int i = 0; i < rows.Length; i++)
        {
            var touchable = Field<Touchable>(rows[i], "_touchable").transform;
            // A dial value v is turned by a drag of (1 - v) / 2 units to the right. For example,
            // 0.2 gives 0.4 units, and 1 gives no drag.
            DragTo(touchable, touchable.position + Vector3.right * (1f - puzzle.DialValues[i]) / 2f);
        }
        PlayUntil(() => puzzle.ContentNode.CurrentState == ContentNode.State.Complete);
    }

    /// <summary>A finger put on the thing, moved to the world point, held still a few frames and lifted.</summary>
    protected static void DragTo(Component thing, Vector3 to)
    {
        var from = Camera.main.WorldToScreenPoint(thing.transform.position);
        // The depth of the screen points is dropped, so only the on-screen offset is dragged.
        PlayerInput.Touch(from, (Vector2)(Camera.main.WorldToScreenPoint(to) - from), 3);
        Play(1f);
    }

    /// <summary>Drags a packing item onto the middle of a shelf (or a tray's storage).</summary>
    protected static void Shelve(Component item, Component shelf)
    {
        Play(0.5f);
        // The shelf must carry a BoxCollider2D. Its bounds' centre is the drop point.
        DragTo(item, shelf.GetComponent<BoxCollider2D>().bounds.center);
    }

    /// <summary>Swings both flaps of the panel's box over.</summary>
    protected static void SwingBoxFlaps(Component panel)
    {
        var box = Field<Puzzles.Box.BoxPuzzle>(panel, "_boxPuzzle");
        // The right flap is dragged 375 pixels right and the left flap 375 pixels left, in 4 steps
        // each.
        PlayerInput.Drag(Field<Component>(box, "_right").gameObject, new Vector2(375f, 0f), 4);
        PlayerInput.Drag(Field<Component>(box, "_left").gameObject, new Vector2(-375f, 0f), 4);
        PlayUntil(() => box.IsSolved);
    }

    /// <summary>Drops each piece of the jigsaw in its place (until the condition holds: by default, the jigsaw solved).</summary>
    protected static void SolveJigsaw(Puzzles.Jigsaw.JigsawPuzzle puzzle, Func<bool> done = null)
    {
        // SolutionOffset is local to the piece's parent, so it is turned into a world point.
        foreach (var piece in puzzle.Pieces) DragTo(piece.transform, piece.transform.parent.TransformPoint(piece.SolutionOffset));
        // A condition given by the caller replaces the solved check.
        PlayUntil(done ?? (() => puzzle.IsSolved));
    }

    /// <summary>Once it is ready (started, unless told otherwise), strokes across the dream's picture (half a unit square about its centre), one band after another, until it is revealed.</summary>
    protected static void Paint(Puzzles.Dream.DreamPuzzle puzzle, Func<bool> ready = null)
    {
        PlayUntil(ready ?? (() => puzzle.Started));
        // The bands fall at y = 0.1875, 0.0625, -0.0625 and -0.1875, each stroked from x = -0.24
        // to 0.24. A fifth band at -0.3125 fails the assert.
        for (float y = 0.1875f; !puzzle.IsSolved; y -= 0.125f)
        {
            Assert.True(y > -0.25f, "painted all over, not revealed");
            var from = Camera.main.WorldToScreenPoint(puzzle.transform.TransformPoint(new Vector3(-0.24f, y)));
            PlayerInput.Touch(from, (Vector2)(Camera.main.WorldToScreenPoint(puzzle.transform.TransformPoint(new Vector3(0.24f, y))) - from));
            Play(0.2f);
        }
    }

    /// <summary>The chapter played through without a fault, completed in the save, and the next one of the level list loaded.</summary>
    protected static void AssertHandedOn(Scenes scene)
    {
        var levels = LevelManager.Instance.Levels;
        // The chapter must not be the last one in the list, because its successor is read by
        // index.
        var next = levels[levels.FindIndex(l => l.SceneID == scene) + 1].SceneID;
        // The loading screen must name the next scene before the save and the log are checked.
        PlayUntil(() => Find<LoadingScreen>() != null && Find<LoadingScreen>().NextScene == next);
        AssertNoExceptions();
        Assert.True(PlayerData.Data.IsLevelComplete(LevelManager.Instance.GetLevelInfoByScene(scene).LevelID));
        PlayUntil(() => ActiveScene == next.ToString());
    }
}
