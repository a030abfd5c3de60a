/*
 * Checks the menu's home screen against the saved progress: which of its four buttons exist for
 * none, one or all completed levels, where continue leads, and how new game asks before wiping the
 * save.
 */
using System.Linq;
using Xunit;

public class HomeTests : MenuTest
{
    /// <summary>
    /// Each case lists, in the fixed order checked below, the buttons that must exist; Take returns
    /// at most as many ids as there are, so 31 completes every level whenever there are no more
    /// than 31.
    /// </summary>
    [Theory]
    [InlineData(0, "startButton")]
    [InlineData(1, "chaptersButton continueButton newGameButton")]
    [InlineData(31, "chaptersButton newGameButton")]
    public void HomeOffersWhatTheProgressAllows(int completed, string buttons)
    {
        Complete(LevelIds.Take(completed).ToArray());
        OpenMenu();
        var shown = new[] { "startButton", "chaptersButton", "continueButton", "newGameButton" }.Where(b => SceneObjects.Find(b) != null);
        Assert.Equal(buttons, string.Join(" ", shown));
    }

    [Fact]
    public void ContinueLoadsTheFirstUnfinishedChapter()
    {
        Complete(LevelIds.Take(2).ToArray());
        OpenMenu();
        Tap("continueButton");
        // With two levels complete, index 2, the third level, is the first unfinished one.
        PlayUntil(LevelManager.Instance.Levels[2].SceneID.ToString());
    }

    [Fact]
    public void NewGameAsksFirst_NoKeepsTheSave_YesResetsItAndStartsTheFirstChapter()
    {
        Complete("wakeup");
        OpenMenu();
        Tap("newGameButton");
        Play(0.5f);
        Assert.Contains(Find<Systems.DialogueBox.DialogueBox>().GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "Start a new game? Your progress will be lost.");
        Tap("DialogueBoxButton_general/no");
        Play(1f);
        Assert.True(PlayerData.Data.IsLevelComplete("wakeup"));
        Assert.Equal("scene_menu", ActiveScene);

        Tap("newGameButton");
        Play(0.5f);
        Tap("DialogueBoxButton_general/yes");
        Assert.False(PlayerData.Data.IsLevelComplete("wakeup"));
        PlayUntil("scene_wakeup");
    }
}
