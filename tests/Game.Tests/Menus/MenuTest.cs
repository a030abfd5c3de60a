using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Base of the menus' and screens' tests: the menu opened, saves set up, the back key, log lines.</summary>
public abstract class MenuTest : GameTest, IDisposable
{
    private string _saves;

    void IDisposable.Dispose()
    {
        // The base's cleanup runs first, and the save file is deleted only if KeepSaves created
        // one.
        Dispose();
        if (_saves != null) File.Delete(_saves);
    }

    protected static MenuScene OpenMenu()
    {
        LoadScene("scene_menu");
        Play(1f);
        return Find<MenuScene>();
    }

    protected static void Complete(params string[] levelIds)
    {
        foreach (var id in levelIds) PlayerData.Data.SetLevelComplete(id);
    }

    protected static string[] LevelIds
    {
        get { return LevelManager.Instance.Levels.Select(l => l.LevelID).ToArray(); }
    }

    protected static void Key(KeyCode key)
    {
        // The key is held for exactly one frame and released in the next, so the game sees a
        // single press.
        EngineHost.SetKey(key, true);
        EngineHost.Step(Program.FrameTime);
        EngineHost.SetKey(key, false);
        EngineHost.Step(Program.FrameTime);
    }

    /// <summary>What the game logs while it runs the action.</summary>
    protected static string Log(Action action)
    {
        var before = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            // The console is restored even when the action throws.
            Console.SetOut(before);
        }
        return log.ToString();
    }

    /// <summary>Plays until the scene is active and the loading screen gone (at most the given seconds).</summary>
    protected static void PlayUntil(string scene, float seconds = 10f)
    {
        // Steps are half a second each, so with the default 10 seconds there are at most 20. The
        // loop ends early once the scene is active and no loading screen remains.
        for (float t = 0f; t < seconds && (ActiveScene != scene || Find<LoadingScreen>() != null); t += 0.5f) Play(0.5f);
        Xunit.Assert.Equal(scene, ActiveScene);
    }

    /// <summary>From now on the saves are kept in a file, as the Player keeps them.</summary>
    protected void KeepSaves()
    {
        _saves = Path.GetTempFileName();
        // Only a fresh path is wanted; removing the file means the first read finds no saves.
        File.Delete(_saves);
        EngineHost.UsePlayerPrefsFile(_saves);
    }

    /// <summary>A restart of the game: the engine starts afresh and the saves are read again from their file.</summary>
    protected void Restart()
    {
        EngineHost.Reset();
        EngineHost.UsePlayerPrefsFile(_saves);
        // The in-memory data is dropped so that the next access reads the file again.
        ForgetSaves();
    }
}
