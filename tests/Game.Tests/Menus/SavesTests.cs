/*
 * Plays the first chapter with saves kept in a file, checks the analytics lines logged on the way,
 * then restarts and checks that the completed level, the session count and the session entries
 * were read back.
 */
using Xunit;

public class SavesTests : MenuTest
{
    [Fact]
    public void ProgressSessionsAndThePlaythroughLogOutliveARestart_AnalyticsEventsAreLogged()
    {
        KeepSaves();
        var log = Log(() =>
        {
            OpenMenu();
            Tap("startButton");
            PlayUntil("scene_wakeup");
            Find<AbstractLevel>().CompleteLevel();
            PlayUntil("scene_adulthood3");
        });
        foreach (var analytics in new[] { "APPLICATION_LAUNCHED {}", "GAME_STARTED {playthrough_count: 0}", "LEVEL_START {level_name: scene_wakeup}", "LEVEL_END {level_name: scene_wakeup, was_completed: True" })
        {
            Assert.Contains("[Analytics] " + analytics, log);
        }
        int entries = SceneSessionData.Data.GetSessionData().Length;

        Restart();
        OpenMenu();
        Assert.True(PlayerData.Data.IsLevelComplete("wakeup"));
        // The restart counts as a second session.
        Assert.Equal(2, PlayerData.Data.TotalSessions);
        Assert.Equal(entries, SceneSessionData.Data.GetSessionData().Length);
    }
}
