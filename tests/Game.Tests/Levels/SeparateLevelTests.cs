using Levels.Separate;
using Puzzles.Jigsaw;
using Xunit;

public class SeparateLevelTests : LevelTest
{
    // The level's puzzle-complete handler is empty and nothing calls the coroutine that would bring in the
    // next jigsaw and the end button: the chapter stops at its first jigsaw solved.
    [Fact]
    public void TheFirstJigsawSolvedLeadsNowhereAndTheEndButtonNeverShows()
    {
        EnterChapter(Scenes.scene_separate);
        var level = Find<SeparateLevel>();
        TapWhenShown(Field<NavButton>(level, "_introNextButton"));
        var groups = Field<SeparateLevelCompoundPuzzle[]>(level, "_puzzleGroups");
        AwaitPanel(groups[0]);
        Play(2f);
        foreach (var half in Field<JigsawPuzzle[]>(groups[0], "_puzzles")) SolveJigsaw(half);
        TapWhenShown(Field<NavButton>(groups[0], "_nextButton"));
        PlayUntil(() => groups[0].IsSolved);

        Play(10f);
        Assert.Equal(ContentNode.State.Waiting, groups[1].ContentNode.CurrentState);
        Assert.False(Field<NavButton>(level, "_endLevelButton").CanBePressed);
        Assert.Equal("scene_separate", ActiveScene);
        AssertNoExceptions();
    }
}
