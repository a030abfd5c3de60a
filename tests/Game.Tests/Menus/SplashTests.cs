/*
 * With the headphones splash marked seen, the start scene must never show it across twelve seconds
 * of play and must reach the menu.
 */
using Xunit;

public class SplashTests : MenuTest
{
    [Fact]
    public void TheHeadphonesScreenIsShownOnlyUntilItHasBeenSeen()
    {
        SettingsData.Data.HasHeadphonesSplashBeenSeen = true;
        LoadScene("scene_start");
        for (int i = 0; i < 24; i++)
        {
            Play(0.5f);
            Assert.Null(SceneObjects.Find("headphones"));
        }
        Assert.Equal("scene_menu", ActiveScene);
        AssertNoExceptions();
    }
}
