/*
 * Plays the start scene through its splash screens, checking that each one shows in turn. After
 * about 21 seconds the menu scene must be active in its home state, with the headphones splash
 * marked as seen.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SplashScreensLeadToTheMenuHomePanel()
    {
        LoadScene("scene_start");
        Play(1f);
        Assert.True(Named("daldenix").activeInHierarchy);
        Play(6f);
        Assert.True(Named("mountains").activeInHierarchy);
        Play(14f);

        Assert.Equal("scene_menu", ActiveScene);
        Assert.Equal(MenuScene.State.Home, Find<MenuScene>().CurrentState);
        Assert.True(SettingsData.Data.HasHeadphonesSplashBeenSeen);
        AssertNoExceptions();
    }
}
