/*
 * Plays the chapter's three jigsaws in turn and checks that it then hands on to the next chapter.
 * Before each later jigsaw, it checks that the piece carried over from the one before is shown and
 * that the previous puzzle has been switched off.
 */
using Levels.HisWorld;
using Puzzles.Jigsaw;
using Xunit;

public class HisWorldLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ThreeJigsawsInTurnCarryingHisHeadAndBodyThenHandsOn()
    {
        EnterChapter(Scenes.scene_hisworld);
        var level = Find<HisWorldLevel>();
        TapWhenShown(Field<NavButton>(level, "_startButton"));
        // Indexed like puzzles. Slot 0 is null and never read, since the carry check only runs
        // from the second jigsaw on.
        var carried = new JigsawPuzzlePiece[] { null, Field<JigsawPuzzlePiece>(level, "_head"), Field<JigsawPuzzlePiece>(level, "_body") };
        var puzzles = new[] { "_firstPuzzle", "_secondPuzzle", "_thirdPuzzle" };
        for (int i = 0; i < puzzles.Length; i++)
        {
            var puzzle = Field<JigsawPuzzle>(level, puzzles[i]);
            PlayUntil(() => puzzle.gameObject.activeInHierarchy);
            // The pause lets the jigsaw settle before the check and the drags. PlayUntil alone
            // fails only after its 60-second limit.
            Play(2.5f);
            if (i > 0) Assert.True(carried[i].gameObject.activeInHierarchy && !Field<JigsawPuzzle>(level, puzzles[i - 1]).gameObject.activeSelf);
            SolveJigsaw(puzzle);
        }
        AssertHandedOn(Scenes.scene_hisworld);
    }
}
