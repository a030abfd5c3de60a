/*
 * Checks the art puzzle's collage: pieces dragged from the swatches onto the paper, the next
 * button that saves the collage, and a piece taken back off the paper. Build lays the collage out
 * on a canvas, then opens and starts the puzzle and plays a second before any input. PlaceSix
 * drags the first three pieces of each swatch onto the paper's region and returns them.
 */
using System.Linq;
using Puzzles.Art;
using UnityEngine;
using Xunit;

public class ArtPuzzleTests : PuzzleTest
{
    private ArtPuzzle Build()
    {
        var puzzle = AddOnCanvas<ArtPuzzle>();
        PuzzleScenes.Collage(puzzle);
        Open(puzzle);
        puzzle.StartPuzzle();
        Play(1f);
        return puzzle;
    }

    internal static ArtPuzzlePiece[] PlaceSix(ArtPuzzle puzzle)
    {
        var pieces = Get<ArtPuzzleSwatch[]>(puzzle, "_swatches").SelectMany(s => s.Pieces.Take(3)).ToArray();
        foreach (var piece in pieces)
        {
            // The drag offset is the screen difference between the paper region's centre and the
            // piece, so each piece lands in the middle of the paper.
            PlayerInput.Drag(piece.gameObject, OnScreen(puzzle.Region.position) - OnScreen(piece.transform.position));
            Play(0.5f);
        }
        return pieces;
    }

    [Fact]
    public void SixPiecesOnThePaperLetTheNextButtonSaveTheCollage()
    {
        var puzzle = Build();
        var next = Get<NavButton>(puzzle, "_nextButton");
        var pieces = PlaceSix(puzzle);
        Assert.All(pieces, p => Assert.True(p.IsPlaced));
        Tap(next);
        Play(0.1f);

        Assert.Equal(1, Completions);
        // Once the collage is saved, every placed piece stops taking input.
        Assert.All(pieces, p => Assert.False(p.InputEnabled));
        AssertNoExceptions();
    }

    [Fact]
    public void APieceTakenOffThePaperGoesBackToItsSwatchAndTheButtonGreysOut()
    {
        var puzzle = Build();
        var next = Get<NavButton>(puzzle, "_nextButton");
        var piece = PlaceSix(puzzle)[0];
        // Dropped 0.3 units right of its swatch, off the paper; 1.5 s of play lets it return to
        // the swatch's exact position.
        PlayerInput.Drag(piece.gameObject, OnScreen(piece.Swatch.transform.position + Vector3.right * 0.3f) - OnScreen(piece.transform.position));
        Play(1.5f);
        // With one of the six pieces off the paper, tapping next must not complete the puzzle.
        Tap(next);
        Play(0.1f);

        Assert.False(piece.IsPlaced);
        Assert.Equal(piece.Swatch.transform.position, piece.transform.position);
        Assert.Equal(0, Completions);
    }
}
