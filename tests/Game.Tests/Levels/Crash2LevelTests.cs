/*
 * Plays Crash2 by scrolling until each dial puzzle in the level's list is showing and solving it.
 * The content is then scrolled to its end, four seconds pass, and the end button is tapped; it
 * must hand the chapter on.
 */
using Levels.Crash2;
using Puzzles.Dial;
using Xunit;

public class Crash2LevelTests : LevelPlaythroughTest
{
    [Fact]
    public void FourDialPuzzlesScrolledToAndFocusedHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_crash2);
        var level = Find<Crash2Level>();
        foreach (var puzzle in Field<DialPuzzle[]>(level, "_puzzles"))
        {
            ScrollUntil(() => Field<bool>(level, "_currentPuzzleShowing"));
            SolveDials(puzzle);
        }
        var scroller = Field<ContentScroller>(level, "_contentScroller");
        ScrollUntil(() => Field<bool>(scroller, "_isAtEnd"));
        Play(4f);
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        AssertHandedOn(Scenes.scene_crash2);
    }
}
