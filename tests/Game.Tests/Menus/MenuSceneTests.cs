/*
 * Walks the menu's states through about, credits, settings, languages and chapters, checking each
 * state and how far the master panel has slid, with the escape key stepping back one state.
 */
using UnityEngine;
using Xunit;

public class MenuSceneTests : MenuTest
{
    /// <summary>
    /// The master panel's x offset in screen widths; the asserts below expect -1 for home, 0 for
    /// about and -2 for chapters.
    /// </summary>
    private static float Slide
    {
        get { return ((RectTransform)Named("masterPanel").transform).anchoredPosition.x / Screen.width; }
    }

    [Fact]
    public void PanelsSlideToTheirColumnAndTheBackActionReturns()
    {
        Complete("wakeup");
        var menu = OpenMenu();
        Assert.Equal(-1f, Slide, 2);
        Tap("aboutButton");
        Play(2f);
        Assert.Equal(MenuScene.State.About, menu.CurrentState);
        Assert.Equal(0f, Slide, 2);
        Tap("buttonCredits");
        Play(1f);
        Assert.Equal(MenuScene.State.About_Credits, menu.CurrentState);
        Key(KeyCode.Escape);
        Assert.Equal(MenuScene.State.About, menu.CurrentState);
        Tap("aboutBack");
        Play(2f);
        Assert.Equal(MenuScene.State.Home, menu.CurrentState);
        Assert.Equal(-1f, Slide, 2);

        Tap("settingsButton");
        Play(1f);
        Tap("languagesButton");
        Play(1f);
        Assert.Equal(MenuScene.State.Settings_Language, menu.CurrentState);
        Key(KeyCode.Escape);
        Key(KeyCode.Escape);
        Play(1f);
        Tap("chaptersButton");
        Play(2f);
        Assert.Equal(MenuScene.State.Chapters, menu.CurrentState);
        Assert.Equal(-2f, Slide, 2);
        AssertNoExceptions();
    }
}
