using Levels.Drifting;
using Puzzles.Jigsaw;
using Xunit;

public class DriftingLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void DriftingPiecesGatheredHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_drifting);
        var level = Find<DriftingLevel>();
        TapWhenShown(Field<NavButton>(level, "_startButton"));
        var puzzle = Field<JigsawPuzzle>(level, "_puzzle");
        PlayUntil(() => puzzle.ContentNode.CurrentState == ContentNode.State.Started);
        SolveJigsaw(puzzle, () => level.IsComplete);
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        AssertHandedOn(Scenes.scene_drifting);
    }
}
