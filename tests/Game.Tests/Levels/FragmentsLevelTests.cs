/*
 * Plays Fragments. A touch at (375, 60) starts it, and each jigsaw is scrolled to until the level
 * marks it shown, then solved after 2.5 seconds. Once the end button can be pressed, the strip is
 * scrolled to at least 0.99 of its length and the button must hand the chapter on.
 */
using Levels.Fragments;
using Puzzles.Jigsaw;
using Xunit;

public class FragmentsLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void YearCardTouchedAndJigsawsScrolledToAndSolvedHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_fragments);
        var level = Find<FragmentsLevel>();
        PlayerInput.Touch(new UnityEngine.Vector2(375, 60));
        foreach (var puzzle in Field<JigsawPuzzle[]>(level, "_puzzles"))
        {
            ScrollUntil(() => Field<bool>(level, "_currentPuzzleShown"));
            Play(2.5f);
            SolveJigsaw(puzzle);
        }
        var end = Field<NavButton>(level, "_endButton");
        PlayUntil(() => end.CanBePressed);
        ScrollUntil(() => Field<StripScroller>(level, "_stripScroller").NormalizedScrollValue >= 0.99f);
        TapWhenShown(end);
        AssertHandedOn(Scenes.scene_fragments);
    }
}
