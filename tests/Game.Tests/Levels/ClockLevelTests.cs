using Levels.Clock;
using Xunit;

public class ClockLevelTests : LevelPlaythroughTest
{
    // The clock turned after its hint shows hides the hint; turned on, it drives the timeline scene's
    // puzzle (the level's sceneRotations turns) to its end, which completes the chapter.
    [Fact]
    public void ClockTurnedAfterItsHintHidesTheHintAndTurnedOnDrivesTheSceneToItsEndAndHandsOn()
    {
        EnterChapter(Scenes.scene_clock);
        var level = Find<ClockLevel>();
        var clock = Field<ClockLevelTimelineController>(level, "_clock");
        // Ten seconds are waited so the turn comes after the hint has shown.
        Play(10f);
        var hint = Find<LevelUITip>();
        Assert.Equal("Turn Clock", hint.Text);
        PlayerInput.Turn(clock.gameObject, 1.5f);
        Play(2f);
        // A destroyed hint compares equal to null through Unity's overloaded equality. Only a turn
        // after the hint shows hides it.
        Assert.True(clock.TotalProgress >= 360f && hint == null);
        var puzzle = Field<Puzzles.Timeline.TimelinePuzzle>(level, "_scenePuzzle");
        for (int i = 0; !puzzle.IsSolved; i++)
        {
            // Each loop turns once more. 150 turns without the scene solving fails the test
            // instead of hanging.
            Assert.True(i < 150, "the scene never ends");
            PlayerInput.Turn(clock.gameObject, 1f);
        }
        AssertHandedOn(Scenes.scene_clock);
    }
}
