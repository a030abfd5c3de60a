/*
 * Plays the Bubbles chapter. After a touch at (375, 60), each of three frames is scrolled to until
 * scrolling locks, and its bubble group's jigsaws are solved as they start. The final kiss puzzle
 * is solved once the outro node starts, and the next-level button must hand the chapter on.
 * SolveTurnedJigsaw does each solve: pieces are first tapped upright, then assembled around the
 * first piece.
 */
using System.Linq;
using Levels.Bubbles;
using Puzzles.Jigsaw;
using UnityEngine;
using Xunit;

public class BubblesLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ChatsScrolledToTheirTurnedJigsawsAndTheKissTappedRoundMergedAndSolvedHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_bubbles);
        var level = Find<BubblesLevel>();
        var scroller = Field<ContentScroller>(level, "_contentScroller");
        PlayerInput.Touch(new Vector2(375, 60));
        foreach (var frame in new[] { "_firstFrame", "_secondFrame", "_thirdFrame" })
        {
            PlayUntil(() => scroller.IsInputEnabled);
            ScrollUntil(() => !scroller.IsInputEnabled);
            foreach (var puzzle in Field<JigsawPuzzle[]>(Field<BubblesLevelBubbleGroup>(Field<BubblesLevelFrameGroup>(level, frame), "_bubbleGroup"), "_puzzles"))
            {
                PlayUntil(() => puzzle.Started);
                SolveTurnedJigsaw(puzzle);
            }
        }
        var kiss = Field<JigsawPuzzle>(level, "_finalPuzzle");
        PlayUntil(() => Field<ContentNode>(level, "_outroNode").CurrentState == ContentNode.State.Started);
        SolveTurnedJigsaw(kiss);
        TapWhenShown(Field<NavButton>(level, "_nextLevelButton"));
        AssertHandedOn(Scenes.scene_bubbles);
    }

    // Taps each piece round until it stands upright, carries the others beside the first as the picture
    // joins them (they merge), then drops the merged picture in its place.
    private static void SolveTurnedJigsaw(JigsawPuzzle puzzle)
    {
        Play(1f);
        foreach (var piece in puzzle.Pieces)
        {
            // Rounding the z angle absorbs float error, so 359.9996 reads as 360 and % 360 gives
            // 0. A piece still turned after four taps fails the test instead of looping.
            for (int taps = 0; Mathf.Round(piece.transform.localEulerAngles.z) % 360f != 0f; taps++)
            {
                Assert.True(taps < 4, "tapped round, still turned");
                Tap(piece);
                Play(1f);
            }
        }
        var first = puzzle.Pieces[0];
        foreach (var piece in puzzle.Pieces.Skip(1))
        {
            // Each piece is placed by its solution offset relative to the first piece's current
            // spot. With the first at local (2,0) and offsets (1,0) for the piece and (0,0) for
            // the first, the piece goes to local (3,0), turned into world space by the puzzle's
            // transform.
            DragTo(piece.transform, puzzle.transform.TransformPoint(first.transform.localPosition + piece.SolutionOffset - first.SolutionOffset));
            // Either piece may become the other's parent once they merge, so both directions pass.
            Assert.True(piece.Parent == first || first.Parent == piece, "not merged");
        }
        // Moving the first piece to its own solution offset carries the whole merged group into
        // place.
        DragTo(first.transform, puzzle.transform.TransformPoint(first.SolutionOffset));
        PlayUntil(() => puzzle.IsSolved);
    }
}
