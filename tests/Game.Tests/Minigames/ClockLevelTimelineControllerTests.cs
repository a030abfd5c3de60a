using Levels.Clock;
using Puzzles.Timeline;
using UnityEngine;
using Xunit;

public class ClockLevelTimelineControllerTests : GameTest
{
    // Nothing calls ClockLevel.StartPuzzle (its scene loading coroutine is empty), so the clock drives
    // the timeline its scene gives it, played through in twelve turns.
    [Fact]
    public void TurningTheClockRoundPlaysItsTimeline()
    {
        // The clock's face (its image) 500 canvas pixels across, on the canvas it turns to the level camera.
        var clock = MinigameScene.Build<ClockLevelTimelineController>(c => ((RectTransform)c.transform).sizeDelta = new Vector2(500f, 500f));
        var timeline = MinigameScene.Part<TimelinePuzzle>(clock, "_timelinePuzzle");
        Vector2 centre = LevelCamera.Instance.Camera.WorldToScreenPoint(clock.transform.position);
        // 200 stays inside the face, whose half width is 250.
        const float r = 200f;

        for (int turn = 0; turn < 3; turn++)
        {
            // Each touch goes top, right, bottom, left and back to top, one clockwise turn.
            PlayerInput.Touch(centre + new Vector2(0f, r), new Vector2(r, -r), new Vector2(-r, -r), new Vector2(-r, r), new Vector2(r, r));
        }
        Play(1f);

        Assert.True(clock.TotalProgress >= 360f);
        // Timeline progress is the degrees turned over 360×12, so twelve turns play it through;
        // 1080 degrees give 0.25.
        Assert.Equal(clock.TotalProgress / 360f / 12f, timeline.Progress, 4);
        // Nearly three turns of the minute hand (each from the frame its drag begins): nearly three hours.
        Assert.InRange(MinigameScene.Part<RectTransform>(clock, "_hourHand").localEulerAngles.z, 270f, 285f);
        AssertNoExceptions();
    }
}
