using Xunit;

public class FlowTests : MenuTest
{
    [Fact]
    public void StartLeadsFromChapterToChapterInTheListsOrderAndFromTheLastToTheCredits()
    {
        OpenMenu();
        Tap("startButton");
        PlayUntil("scene_wakeup");
        Find<AbstractLevel>().CompleteLevel();
        PlayUntil(LevelManager.Instance.Levels[1].SceneID.ToString());
        Assert.True(PlayerData.Data.IsLevelComplete("wakeup"));
        Assert.False(PlayerData.Data.IsLevelComplete(LevelManager.Instance.Levels[1].LevelID));

        LoadScene("scene_end");
        PlayUntil("scene_end");
        Find<AbstractLevel>().CompleteLevel();
        PlayUntil("scene_credits");
        Assert.True(PlayerData.Data.IsLevelComplete("end"));
        Assert.Equal(1, PlayerData.Data.GamePlaythroughCount);
    }
}
