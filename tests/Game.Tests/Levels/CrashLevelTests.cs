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
            foreach (var tuner in puzzle.GetComponentsInChildren<VisualTuner>()) DragTo(tuner.transform, tuner.transform.position + Vector3.right * -tuner.Value / tuner.sensitivity);
            PlayUntil(() => puzzle.IsSolved);
        }
        var outro = Field<ContentNode>(level, "_outroNode");
        PlayUntil(() => outro.CurrentState == ContentNode.State.Started);
        ScrollUntil(() => outro.CurrentState == ContentNode.State.Complete);
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        Play(5f);
        Assert.Equal("scene_crash", ActiveScene);
        AssertNoExceptions();
    }
}
