/*
 * Checks a scene change through the loading screen: partway through its fade in the master bus
 * volume is one minus the screen's alpha and the old scene still runs, then orientation returns to
 * portrait and the volume is full once the new scene is reached.
 */
using UnityEngine;
using Xunit;

public class LoadingScreenTests : MenuTest
{
    private static float Volume()
    {
        FMODUnity.RuntimeManager.StudioSystem.getBus("bus:/All", out var bus);
        bus.getVolume(out var volume, out _);
        return volume;
    }

    [Fact]
    public void TheScreenFadesInWithTheSoundOutChangesSceneAndOrientationThenFadesOut()
    {
        OpenMenu();
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        SceneLoader.LoadScene(Scenes.scene_debug);
        Play(0.15f);
        var group = Find<RenmelorLoadingScreen>().GetComponentInChildren<CanvasGroup>();
        Assert.InRange(group.alpha, 0.3f, 0.7f);
        Assert.Equal(1f - group.alpha, Volume(), 3);
        Assert.Equal("scene_menu", ActiveScene);
        Play(0.5f);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        PlayUntil("scene_debug");
        Assert.Equal(1f, Volume());
        AssertNoExceptions();
    }
}
