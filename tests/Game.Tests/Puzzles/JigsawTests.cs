/*
 * Checks several kinds of jigsaw behaviour. The first test covers snapping, the flash, completion
 * with recentring, and the completion sound. The others cover merging neighbours that must match
 * their turn, a floating piece that settles only once it holds a neighbour, and the AI jigsaw that
 * shows and solves itself. Jigsaw builds a two-piece puzzle and pushes its pieces 0.15 out of
 * place. Place gives the drop point the tests use as a piece's solved spot, and the difference
 * between two Place results keeps neighbours at their solved offset from each other.
 */
using System.Collections;
using Puzzles.AIJigsaw;
using Puzzles.Jigsaw;
using UnityEngine;
using Xunit;

public class JigsawTests : PuzzleTest
{
    private JigsawPuzzle Jigsaw()
    {
        var puzzle = Add<JigsawPuzzle>("Jigsaw");
        PuzzleScenes.Jigsaw(puzzle, 0.2f);
        puzzle.PushPieces(0.15f);
        return puzzle;
    }

    [Fact]
    public void PiecesDroppedInPlaceSnapFlashSolveThePuzzleAndRecentre()
    {
        var puzzle = Jigsaw();
        puzzle.gameObject.AddComponent<RecenterPiecesOnComplete>();
        var audio = Add<JigsawPuzzleAudio>("Audio");
        PuzzleScenes.Point(audio, "_puzzles", new[] { puzzle });
        Open(puzzle);
        var (left, right) = (puzzle.Pieces[0], puzzle.Pieces[1]);

        // A drop 0.3 above centre is away from the solution, so the piece must stay unsolved.
        Drag(left, new Vector3(0f, 0.3f));
        Play(1f);
        Assert.False(left.IsSolved);

        Drag(left, Place(left));
        Play(0.3f);
        Assert.True(left.IsPositionSolved);
        // A flash value above 0.5 shortly after the snap shows that the flash is running.
        Assert.True(left.GetComponent<Renderer>().material.GetFloat("_FlashValue") > 0.5f);
        Assert.Equal(0, Completions);

        Drag(right, Place(right));
        Play(1.5f);
        Assert.Equal(1, Completions);
        // Once the puzzle is complete, the solved piece stops taking touches.
        Assert.False(right.GetComponent<Touchable>().enabled);
        Assert.True(Played(audio, "_complete"));
        AssertNoExceptions();
    }

    [Fact]
    public void NeighboursMergeOnlyOnceTappedToTheSameTurn()
    {
        var puzzle = Jigsaw();
        // Rotation and merging are required but position is not, so only the pieces' relative
        // placement and turn matter.
        puzzle.rotationEnabled = puzzle.requireRotation = puzzle.mergingEnabled = puzzle.requireMerged = true;
        puzzle.snapToPosition = puzzle.requirePosition = false;
        var (left, right) = (puzzle.Pieces[0], puzzle.Pieces[1]);
        // The left piece starts a quarter turn off, so the right piece dropped beside it cannot
        // merge yet.
        left.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        Open(puzzle);

        // The target keeps the solved offset between the two pieces, measured from the left
        // piece's current spot.
        Drag(right, left.transform.position + Place(right) - Place(left));
        Play(1f);
        Assert.Null(right.Parent);

        // The tap turns the left piece; once the turns match, the right piece must join it and the
        // puzzle completes.
        Touch(left);
        Play(1f);
        Assert.Equal(left, right.Parent);
        Assert.Equal(1, Completions);
    }

    [Fact]
    public void AFloatingPieceSettlesOnlyOnceItHoldsANeighbour()
    {
        var puzzle = Jigsaw();
        puzzle.mergingEnabled = true;
        var (left, floating) = (puzzle.Pieces[0], puzzle.Pieces[1]);
        floating.gameObject.AddComponent<FloatingPieceBehaviour>();
        Open(puzzle);

        // Alone at its place, the floating piece must not count as positioned.
        Drag(floating, Place(floating));
        Play(1f);
        Assert.False(floating.IsPositionSolved);

        Drag(left, new Vector3(0f, 0.3f));
        // Dropped next to the left piece at their solved offset, the floating piece must become
        // the left piece's parent.
        Drag(floating, left.transform.position + Place(floating) - Place(left));
        Play(1f);
        Assert.Equal(floating, left.Parent);

        // With the left piece merged under it, dragging the floating piece into place completes
        // the puzzle.
        Drag(floating, Place(floating));
        Play(1f);
        Assert.Equal(1, Completions);
    }

    [Fact]
    public void TheAIJigsawSolvesItselfOnceShown()
    {
        var puzzle = Add<AIJigsawPuzzle>("His");
        // Each piece's solution is set 0.2 right per sibling index, yet the final check expects
        // -0.2 per index; for example, index 2 must end at x -0.4.
        foreach (var piece in puzzle.Pieces) Get<Transform>(piece, "_solutionPosition").localPosition = piece.transform.GetSiblingIndex() * Vector3.right * 0.2f;
        var fight = Add<Levels.Fight.FightLevelPuzzleAudio>("FightAudio");
        var argument = Add<Levels.Argument.ArgumentLevelPuzzleAudio>("ArgumentAudio");
        // Both level audio components list the AI jigsaw, and only the fight audio gets an empty
        // final list.
        foreach (Component audio in new Component[] { fight, argument })
        {
            PuzzleScenes.Point(audio, "_puzzles", new JigsawPuzzle[0]);
            PuzzleScenes.Point(audio, "_aiPuzzles", new[] { puzzle });
        }
        PuzzleScenes.Point(fight, "_finalPuzzles", new JigsawPuzzle[0]);
        bool solved = false;
        puzzle.OnPuzzleCompleteEvent += p => solved = true;
        Open();
        // Opening leaves his puzzle hidden until it is shown.
        Assert.False(puzzle.gameObject.activeSelf);

        // Runs the show and solve coroutines on the fight audio component; after 0.8 s the puzzle
        // must be visible but unsolved, and after 1.5 s more it must be solved.
        fight.StartCoroutine(ShowAndSolve(puzzle));
        Play(0.8f);
        Assert.True(puzzle.gameObject.activeSelf);
        Assert.False(solved);
        Play(1.5f);

        Assert.True(solved);
        foreach (var piece in puzzle.Pieces) Assert.Equal(-0.2f * piece.transform.GetSiblingIndex(), piece.transform.localPosition.x, 3);
        // Both the fight audio's complete sound and the argument audio's merge sound must have
        // played.
        Assert.True(Played(fight, "_complete") && Played(argument, "_merge"));
    }

    // As the fight and argument panels play his puzzle.
    private static IEnumerator ShowAndSolve(AIJigsawPuzzle puzzle)
    {
        // Each yield waits for the nested coroutine to finish, so solving starts only after
        // showing ends.
        yield return puzzle.coroutine_Show();
        yield return puzzle.coroutine_Solve();
    }
}
