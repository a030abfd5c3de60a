/*
 * Checks two compound jigsaws, each made of two halves. The fight level's puzzle ignores solving
 * while its input is off. The separate level's next button completes its puzzle only once both
 * halves are solved. Halves builds the compound's two halves and pushes each half's pieces 0.1 out
 * of place.
 */
using Levels.Fight;
using Levels.Separate;
using Puzzles.AIJigsaw;
using Puzzles.Jigsaw;
using Xunit;

public class CompoundJigsawTests : PuzzleTest
{
    private JigsawPuzzle[] Halves(AbstractPuzzle compound)
    {
        var halves = PuzzleScenes.Halves(compound, 0.1f);
        foreach (var half in halves) half.PushPieces(0.1f);
        return halves;
    }

    [Fact]
    public void TheFightJigsawIsSolvedWithBothHalvesOnceItsInputIsOn()
    {
        var compound = Add<FightLevelCompoundPuzzle>("Jigsaws");
        var halves = Halves(compound);
        var audio = Add<FightLevelPuzzleAudio>("Audio");
        // Only the two halves are given to the audio component, as its final puzzles; the test
        // later expects its put-down sound to have played.
        PuzzleScenes.Point(audio, "_puzzles", new JigsawPuzzle[0]);
        PuzzleScenes.Point(audio, "_aiPuzzles", new AIJigsawPuzzle[0]);
        PuzzleScenes.Point(audio, "_finalPuzzles", halves);
        Open(compound);
        // With input off, a solve attempt must leave the first half unsolved.
        compound.DisableInput();

        Solve(halves[0]);
        Assert.False(halves[0].IsSolved);

        compound.EnableInput();
        // Input goes back on and the node is started before the half is solved again; after 11 s
        // it must be solved, but the compound must not be complete.
        compound.ContentNode.StartNode();
        Solve(halves[0]);
        Play(11f);
        Assert.True(halves[0].IsSolved);
        Assert.Equal(0, Completions);

        Solve(halves[1]);
        Play(0.5f);
        Assert.Equal(1, Completions);
        Assert.True(Played(audio, "_putDown"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheSeparateJigsawsNextButtonSolvesItOnceBothHalvesAre()
    {
        var compound = Add<SeparateLevelCompoundPuzzle>("Jigsaws");
        var halves = Halves(compound);
        var next = Get<NavButton>(compound, "_nextButton");
        Open(compound);
        compound.ContentNode.StartNode();

        Solve(halves[0]);
        Play(2f);
        // With only one half solved, the next button must not complete the puzzle.
        Touch(next);
        Assert.Equal(0, Completions);

        Solve(halves[1]);
        Play(2f);
        Touch(next);
        Play(0.1f);
        Assert.Equal(1, Completions);
        AssertNoExceptions();
    }
}
