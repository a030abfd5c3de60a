/*
 * Plays each compound puzzle group down the strip. It solves every jigsaw half in the group,
 * presses the group's next button and waits for the group to count as solved. It then scrolls to
 * the end and checks the hand-on.
 */
using Levels.Separate;
using Puzzles.Jigsaw;
using Xunit;

public class SeparateLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void IntroAndCompoundJigsawsPlayedDownTheStripHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_separate);
        var level = Find<SeparateLevel>();
        TapWhenShown(Field<NavButton>(level, "_introNextButton"));
        foreach (var group in Field<SeparateLevelCompoundPuzzle[]>(level, "_puzzleGroups"))
        {
            PlayUntil(() => group.ContentNode.CurrentState == ContentNode.State.Started);
            Play(2f);
            // Each half is cast to JigsawPuzzle, so a half of any other type throws here.
            foreach (var half in Field<AbstractPuzzle[]>(group, "_puzzles")) SolveJigsaw((JigsawPuzzle)half);
            TapWhenShown(Field<NavButton>(group, "_nextButton"));
            PlayUntil(() => group.IsSolved);
        }
        var end = Field<NavButton>(level, "_endLevelButton");
        PlayUntil(() => end.CanBePressed);
        // The end button must already be pressable before the strip is scrolled to 0.99.
        ScrollUntil(() => Field<StripScroller>(level, "_stripScroller").NormalizedScrollValue >= 0.99f);
        TapWhenShown(end);
        AssertHandedOn(Scenes.scene_separate);
    }
}
