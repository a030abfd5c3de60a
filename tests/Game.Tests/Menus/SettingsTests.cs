/*
 * Turns sound, music and the paper effect off from the settings panel, checks the labels and the
 * camera's grain effect, and after a restart from the saves file checks all three stay off while
 * vibration, which has no button here, stays on.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : MenuTest
{
    [Fact]
    public void TogglesChangeTheSettingsAndAreKeptAcrossARestart()
    {
        KeepSaves();
        OpenMenu();
        Tap("settingsButton");
        Play(1f);
        foreach (var button in new[] { "soundButton", "musicButton", "paperButton" }) Tap(button);
        Assert.Equal("Sound: OFF", Named("soundButtonText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(Named("LevelCameraCamera").GetComponent<PaperGrainEffect>().enabled);
        Assert.Null(SceneObjects.Find("vibrationButton"));

        Restart();
        OpenMenu();
        Assert.False(SettingsData.Data.SfxEnabled || SettingsData.Data.MusicEnabled || SettingsData.Data.PaperEffectEnabled);
        Assert.True(SettingsData.Data.VibrationEnabled);
        Assert.Equal("Music: OFF", Named("musicButtonText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(Named("LevelCameraCamera").GetComponent<PaperGrainEffect>().enabled);
        AssertNoExceptions();
    }
}
