/*
 * Taps on the crush level controller's centre button advance the timeline puzzle. Twenty taps keep
 * progress under 0.2 with no completion, and 110 more bring it to 1 and complete it once.
 */
using Levels.Crush;
using Puzzles.Timeline;
using Xunit;

public class TimelinePuzzleTests : PuzzleTest
{
    [Fact]
    public void ItsControllerButtonCarriesTheProgressToTheEnd()
    {
        // The controller's centre button touched on its art, a fifth of a unit square.
        var controller = Add<CrushLevelTimelineController>("TimelinePuzzle");
        var button = Get<UISimpleButton>(controller, "_buttonCenter");
        MinigameScene.Box(button, 0.2f, 0.2f);
        var puzzle = controller.GetComponent<TimelinePuzzle>();
        Open(puzzle);
        for (int i = 0; i < 20; i++) Tap(button);
        Play(3f);
        Assert.Equal(0, Completions);
        Assert.True(puzzle.Progress < 0.2f);

        for (int i = 0; i < 110; i++) Tap(button);
        Play(0.1f);
        Assert.Equal(1, Completions);
        Assert.Equal(1f, puzzle.Progress);
        AssertNoExceptions();
    }
}
