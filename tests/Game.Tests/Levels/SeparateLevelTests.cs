using Levels.Separate;
using Puzzles.Jigsaw;
using Xunit;

public class SeparateLevelTests : LevelPlaythroughTest
{
    // SeparateLevel's puzzle-complete handler is empty and nothing starts its coroutine_NextPuzzle, the only
    // thing that shows the end button: the compound jigsaws play down the strip to the end node, and the chapter stays.
    [Fact]
    public void IntroAndCompoundJigsawsPlayedToTheEndNodeWhoseButtonNeverShows()
    {
        EnterChapter(Scenes.scene_separate);
        var level = Find<SeparateLevel>();
        TapWhenShown(Field<NavButton>(level, "_introNextButton"));
        foreach (var group in Field<SeparateLevelCompoundPuzzle[]>(level, "_puzzleGroups"))
        {
            PlayUntil(() => group.ContentNode.CurrentState == ContentNode.State.Started);
            Play(2f);
            foreach (var half in Field<AbstractPuzzle[]>(group, "_puzzles")) SolveJigsaw((JigsawPuzzle)half);
            TapWhenShown(Field<NavButton>(group, "_nextButton"));
            PlayUntil(() => group.IsSolved);
        }
        var end = Field<ContentNode>(level, "_endLevelNode");
        PlayUntil(() => end.CurrentState == ContentNode.State.Started);
        Play(5f);
        Assert.False(Field<NavButton>(level, "_endLevelButton").CanBePressed);
        Assert.Equal("scene_separate", ActiveScene);
        AssertNoExceptions();
    }
}
