using Levels.Crash;
using Puzzles.Tuning;
using UnityEngine;
using Xunit;

public class CrashLevelTests : LevelPlaythroughTest
{
    // CrashLevel's end button does nothing: the strip plays to its outro and the chapter stays.
    [Fact]
    public void TunedStripScrolledToItsOutroWhoseEndButtonDoesNothing()
    {
        EnterChapter(Scenes.scene_crash);
        var level = Find<CrashLevel>();
        foreach (var puzzle in Field<CrashPuzzle[]>(level, "_puzzles"))
        {
            PlayUntil(() => puzzle.Started);
            Play(2f);
            // Each tuner (both faders' dials) turned back by the offset its picture shows, in two strokes that keep the finger on the screen.
            foreach (var tuner in puzzle.GetComponentsInChildren<VisualTuner>())
            {
                // Two strokes of half the offset each move the tuner -Value / sensitivity in all.
                // With Value 10 and sensitivity 2, that is 2.5 left per stroke, 5 in total.
                for (int stroke = 0; stroke < 2; stroke++) DragTo(tuner.transform, tuner.transform.position + Vector3.right * -tuner.Value / 2f / tuner.sensitivity);
            }
            PlayUntil(() => puzzle.IsSolved);
        }
        var outro = Field<ContentNode>(level, "_outroNode");
        PlayUntil(() => outro.CurrentState == ContentNode.State.Started);
        // The outro starts on its own but completes only under scrolling.
        ScrollUntil(() => outro.CurrentState == ContentNode.State.Complete);
        Play(2f);
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        Play(5f);
        // Five seconds after the tap, the scene is still scene_crash.
        Assert.Equal("scene_crash", ActiveScene);
        AssertNoExceptions();
    }
}
