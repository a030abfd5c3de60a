using Levels.Clock;
using Xunit;

public class ClockLevelTests : LevelPlaythroughTest
{
    // ClockLevel's timeline scene loading coroutine is empty, so its puzzle never starts: the clock is
    // turned, its hint goes, and nothing shows the end button or completes the chapter.
    [Fact]
    public void ClockTurnedAfterItsHintHidesTheHintAndTheChapterStays()
    {
        EnterChapter(Scenes.scene_clock);
        var level = Find<ClockLevel>();
        var clock = Field<ClockLevelTimelineController>(level, "_clock");
        Play(10f);
        var hint = Find<LevelUITip>();
        Assert.Equal("Turn Clock", hint.Text);
        PlayerInput.Turn(clock.gameObject, 1.5f);
        Play(2f);
        Assert.True(clock.TotalProgress >= 360f && hint == null);
        Assert.False(Field<NavButton>(level, "_endButton").CanBePressed);
        Assert.Equal("scene_clock", ActiveScene);
        Assert.False(PlayerData.Data.IsLevelComplete("clock"));
        AssertNoExceptions();
    }
}
