/*
 * Drives the debug scene: its version label and audio settings text, the buttons that mark every
 * level complete, clear the progress and hide the level UI, and the exit to the menu.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class DebugSceneTests : MenuTest
{
    [Fact]
    public void CommandsUnlockResetAndHideTheLevelUI_TheSceneShowsVersionAndAudio()
    {
        LoadScene("scene_debug");
        Assert.Equal("version " + UnityEngine.Application.version, Named("DebugSceneVersionNumber").GetComponent<Text>().text);
        Assert.Contains("Output type: NOSOUND", Find<DebugSceneAudioSettings>().GetComponentInChildren<Text>().text);
        Tap("unlockLevelsButton");
        Assert.All(LevelIds, id => Assert.True(PlayerData.Data.IsLevelComplete(id)));
        Tap("resetDataButton");
        Assert.DoesNotContain(LevelIds, PlayerData.Data.IsLevelComplete);
        Tap("toggleUiButton");
        Assert.Contains("Hidden", Named("toggleUiText").GetComponent<Text>().text);
        Tap("exitButton");
        PlayUntil("scene_menu");
        AssertNoExceptions();

        // The hidden-UI choice outlives the debug scene, so a level loaded afterwards starts with
        // its navigation panel invisible.
        LoadScene("scene_wakeup");
        Assert.Equal(0f, Named("navigationPanel").GetComponent<UnityEngine.CanvasGroup>().alpha);
    }
}
