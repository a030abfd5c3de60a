using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the game's tests: a fresh engine with the Player's scene table and empty saves, and the
/// Player's own ways to play frames and touch the screen.
/// </summary>
public abstract class GameTest : IDisposable
{
    // The game's static state of its menus, emptied between tests as a restart would.
    private static readonly (Type type, string field)[] StaticState =
    {
        (typeof(MenuScene), "StartOnChapters"), (typeof(LevelUI), "IsVisible"),
        (typeof(Systems.DialogueBox.DialogueBoxUI), "<IsActive>k__BackingField"),
    };

    /// <summary>
    /// Every test starts from a reset engine and launch-time static state, because the engine and
    /// these statics outlive a single test.
    /// </summary>
    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.UsePlayerPrefsFile(null);
        foreach (var (type, name) in StaticState)
        {
            var field = type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            // IsVisible is put back to true. Every other field is set to null, which gives false
            // for a bool field.
            field.SetValue(null, field.FieldType == typeof(bool) && name == "IsVisible" ? (object)true : null);
        }
        ForgetSaves();
        // The loading screen's settings for the next load, as at launch (a test may end mid-load).
        typeof(RenmelorLoadingScreen).GetMethod("ResetValues", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(RenmelorLoadingScreen)), null);
        SceneTable.Register();
    }

    /// <summary>Forgets the saves the game holds in memory, so that the next use reads them from PlayerPrefs again.</summary>
    protected static void ForgetSaves()
    {
        // Each of these types must keep a static field named _data. If one is renamed, GetField
        // returns null and this line throws.
        foreach (var save in new[] { typeof(PlayerData), typeof(SettingsData), typeof(CollageData), typeof(SceneSessionData) })
        {
            save.GetField("_data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    public void Dispose()
    {
        // Reset again so that objects or statics left by a failed test cannot reach the next one.
        EngineHost.Reset();
    }

    protected static void Play(float seconds)
    {
        EngineHost.Play(seconds, Program.FrameTime);
    }

    protected static void LoadScene(string name)
    {
        EngineHost.LoadScene(name);
        // Plays a tenth of a second so the loaded objects have had their first frames before the
        // test inspects them.
        Play(0.1f);
    }

    protected static string ActiveScene
    {
        get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static GameObject Named(string name)
    {
        var found = SceneObjects.Find(name);
        Assert.True(found != null, "no active object named " + name);
        return found;
    }

    protected static void Tap(string name)
    {
        PlayerInput.Tap(Named(name));
    }

    protected static void Tap(Component component)
    {
        PlayerInput.Tap(component.gameObject);
    }

    protected static void AssertNoExceptions()
    {
        // The engine logs exceptions instead of throwing them into the test, so a test asserts on
        // them explicitly.
        Assert.True(EngineHost.LoggedExceptions.Count == 0, string.Join("\n", EngineHost.LoggedExceptions.Select(e => e.ToString())));
    }
}
