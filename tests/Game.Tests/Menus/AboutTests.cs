/*
 * Opens the about panel and taps every link button while capturing the log. It checks that the log
 * holds one distinct OpenURL line per button and the review dialogue line, then opens the credits.
 */
using System.Linq;
using Xunit;

public class AboutTests : MenuTest
{
    [Fact]
    public void AboutOpensTheCreditsTheStoreReviewAndEachWebAndSocialLink()
    {
        var menu = OpenMenu();
        Tap("aboutButton");
        Play(1f);
        var buttons = new[] { "buttonReview", "buttonWebsiteMountains", "buttonWebsiteDaldenix", "buttonWebsiteFlorence",
            "socialButtonFacebook", "socialButtonTwitter", "socialButtonInstagram", "socialButtonEmail" };
        var log = Log(() => { foreach (var button in buttons) Tap(button); });
        // Distinct lines are counted, so two buttons opening the same URL would bring the count
        // below eight.
        Assert.Equal(buttons.Length, log.Split('\n').Where(l => l.StartsWith("[Application] OpenURL ")).Distinct().Count());
        Assert.Contains("[ReviewManager] Opening Review Dialogue", log);
        Tap("buttonCredits");
        Play(1f);
        Assert.Equal(MenuScene.State.About_Credits, menu.CurrentState);
        AssertNoExceptions();
    }
}
