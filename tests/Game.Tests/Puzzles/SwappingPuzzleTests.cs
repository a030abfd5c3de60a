/*
 * Tests the swapping puzzle on a 2x2 grid. Build adds two pieces to the ones the scene already
 * holds, then places all four with colliders and sets each piece's neighbours. Pieces reads the
 * array back. One test swaps each misplaced piece with the piece sitting at its start place using
 * two taps; the other drops one piece onto another by dragging.
 */
using System.Linq;
using Puzzles.Swapping;
using UnityEngine;
using Xunit;

public class SwappingPuzzleTests : PuzzleTest
{
    // The slicer's four pieces of a 2x2 image, each with its collider and its neighbours.
    private SwappingPuzzle Build()
    {
        var puzzle = Add<SwappingPuzzle>("SwappingPuzzle");
        // The scene's pieces come first and piece2 and piece3 are appended; the loop below indexes
        // four entries, so the scene must supply at least two.
        var pieces = Pieces(puzzle).Concat(new[] { 2, 3 }.Select(i => Add<SwappingPuzzlePiece>("piece" + i, puzzle))).ToArray();
        SceneFile.Set(puzzle, "_pieces", pieces);
        for (int i = 0; i < 4; i++)
        {
            // Index 0 is top left at (-0.1, 0.1), 1 is top right, 2 is bottom left and 3 is bottom
            // right.
            pieces[i].transform.localPosition = new Vector3(i % 2 == 0 ? -0.1f : 0.1f, i < 2 ? 0.1f : -0.1f);
            pieces[i].gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
            // i ^ 1 gives the horizontal neighbour and i ^ 2 the vertical one; for piece 2 these
            // are pieces 3 and 0.
            SceneFile.Set(pieces[i].GetComponent<ImageSlicerMetadata>(), "_neighbors", new[] { pieces[i ^ 1].gameObject, pieces[i ^ 2].gameObject });
        }
        Open(puzzle);
        return puzzle;
    }

    private static SwappingPuzzlePiece[] Pieces(SwappingPuzzle puzzle)
    {
        return Get<SwappingPuzzlePiece[]>(puzzle, "_pieces");
    }

    // Where the screen shows a piece's place.
    private static Vector2 ScreenPoint(SwappingPuzzlePiece piece)
    {
        // Position is local to the parent, so it goes through the parent's transform before the
        // screen conversion.
        return OnScreen(piece.transform.parent.TransformPoint(piece.Position));
    }

    [Fact]
    public void TappingPairsOfMisplacedSlicesSwapsThemIntoThePicture()
    {
        var puzzle = Build();
        Assert.False(puzzle.IsSolved);
        // Each round asserts that its misplaced piece becomes solved, so with four pieces three
        // rounds are enough; the loop also stops early once the puzzle is solved.
        for (int swaps = 0; swaps < 3 && !puzzle.IsSolved; swaps++)
        {
            var misplaced = Pieces(puzzle).First(p => !p.IsSolved);
            // The occupant is the piece whose current place equals the misplaced piece's
            // StartPosition, compared as a Vector2.
            var occupant = Pieces(puzzle).First(p => p.Position == (Vector2)misplaced.StartPosition);
            PlayerInput.Touch(ScreenPoint(misplaced), Vector2.zero);
            PlayerInput.Touch(ScreenPoint(occupant), Vector2.zero);
            Play(1f);
            Assert.True(misplaced.IsSolved);
        }

        Assert.Equal(1, Completions);
        AssertNoExceptions();
    }

    [Fact]
    public void DroppingASliceOnAnotherSwapsThem()
    {
        var puzzle = Build();
        var dragged = Pieces(puzzle).First(p => !p.IsSolved);
        var target = Pieces(puzzle).First(p => p != dragged);
        // Both places are recorded before the drag so the swap can be checked in both directions.
        Vector2 from = dragged.Position, to = target.Position;
        var start = ScreenPoint(dragged);
        PlayerInput.Touch(start, ScreenPoint(target) - start);
        Play(1f);

        Assert.Equal(to, dragged.Position);
        Assert.Equal(from, target.Position);
    }
}
