using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the chapters' tests: a chapter entered from its row in the chapter select, its panels
/// played by touches, and the hand-over to the next chapter checked.
/// </summary>
public abstract class LevelTest : GameTest
{
    /// <summary>Taps the chapter's row in the chapter select (the chapters before it complete in the save) and waits for the chapter.</summary>
    protected static void EnterChapter(Scenes scene)
    {
        foreach (var level in LevelManager.Instance.Levels.TakeWhile(l => l.SceneID != scene)) PlayerData.Data.SetLevelComplete(level.LevelID);
        LoadScene("scene_menu");
        Tap(UnityEngine.Object.FindObjectsOfType<MenuPanelChaptersRow>().First(r => r.Level != null && r.Level.SceneID == scene));
        PlayUntil(() => ActiveScene == scene.ToString() && Find<LoadingScreen>() == null);
    }

    /// <summary>Plays frames until the condition holds (failing after the given seconds).</summary>
    protected static void PlayUntil(Func<bool> condition, float seconds = 60f)
    {
        for (float t = 0; !condition(); t += Program.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            EngineHost.Step(Program.FrameTime);
        }
    }

    /// <summary>Finds the panel and waits for the sequence to bring it up (its node started, the camera at rest on it).</summary>
    protected static T Reach<T>() where T : Component
    {
        var panel = Find<T>();
        PlayUntil(() => panel.GetComponent<ContentNode>().CurrentState == ContentNode.State.Started);
        return panel;
    }

    /// <summary>Waits for the nav button to be shown, then taps it.</summary>
    protected static void TapWhenShown(NavButton button)
    {
        PlayUntil(() => button.CanBePressed && button.gameObject.activeInHierarchy);
        Tap(button);
    }

    /// <summary>The value of a serialized field as the scene holds it.</summary>
    protected static T Field<T>(object target, string field)
    {
        return (T)SceneFile.Get(target, field);
    }

    /// <summary>Swipes up on the empty screen (scrolling down the strip) until the condition holds.</summary>
    protected static void ScrollUntil(Func<bool> condition)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < 10, "scrolled to no end");
            PlayerInput.Touch(new Vector2(375, 300), new Vector2(0, 700));
        }
    }

    /// <summary>Turns each dial of the puzzle by a slow drag until its picture lines up (the offset the player sees).</summary>
    protected static void SolveDials(Puzzles.Dial.DialPuzzle puzzle)
    {
        foreach (var row in Field<Puzzles.Dial.DialPuzzleInputRow[]>(Field<Puzzles.Dial.DialPuzzleInput>(puzzle, "_dialPuzzleInput"), "_dials"))
        {
            PlayUntil(() => row.gameObject.activeInHierarchy);
            float turn = 1f - Field<float>(row, "_value");
            var camera = Camera.main;
            var from = camera.WorldToScreenPoint(row.transform.position);
            var to = camera.WorldToScreenPoint(row.transform.position + Vector3.right * turn * row.transform.localScale.x / 2f);
            PlayerInput.Drag(Field<Touchable>(row, "_touchable").gameObject, new Vector2(to.x - from.x, 0f), 60);
        }
        PlayUntil(() => puzzle.ContentNode.CurrentState == ContentNode.State.Complete);
    }

    /// <summary>The chapter played through without a fault, completed in the save, and the next one of the level list loaded.</summary>
    protected static void AssertHandedOn(Scenes scene)
    {
        var levels = LevelManager.Instance.Levels;
        var next = levels[levels.FindIndex(l => l.SceneID == scene) + 1].SceneID;
        PlayUntil(() => Find<LoadingScreen>() != null && Find<LoadingScreen>().NextScene == next);
        AssertNoExceptions();
        Assert.True(PlayerData.Data.IsLevelComplete(LevelManager.Instance.GetLevelInfoByScene(scene).LevelID));
        PlayUntil(() => ActiveScene == next.ToString());
    }
}
