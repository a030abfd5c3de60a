using System.Linq;
using Puzzles.Art;
using UnityEngine;
using Xunit;

public class ArtPuzzleTests : PuzzleSceneTest
{
    private ArtPuzzle Build()
    {
        var puzzle = BuildOnCanvas<ArtPuzzle>(PuzzleScenes.Collage);
        puzzle.StartPuzzle();
        Play(1f);
        return puzzle;
    }

    private static void Drag(ArtPuzzlePiece piece, Vector3 to)
    {
        var from = Camera.main.WorldToScreenPoint(piece.transform.position);
        PlayerInput.Drag(piece.gameObject, (Vector2)(Camera.main.WorldToScreenPoint(to) - from));
        Play(0.5f);
    }

    internal static ArtPuzzlePiece[] PlaceSix(ArtPuzzle puzzle)
    {
        var pieces = Get<ArtPuzzleSwatch[]>(puzzle, "_swatches").SelectMany(s => s.Pieces.Take(3)).ToArray();
        foreach (var piece in pieces) Drag(piece, puzzle.Region.position);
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
        Assert.All(pieces, p => Assert.False(p.InputEnabled));
        AssertNoExceptions();
    }

    [Fact]
    public void APieceTakenOffThePaperGoesBackToItsSwatchAndTheButtonGreysOut()
    {
        var puzzle = Build();
        var next = Get<NavButton>(puzzle, "_nextButton");
        var piece = PlaceSix(puzzle)[0];
        Drag(piece, piece.Swatch.transform.position + Vector3.right * 0.3f);
        Play(1f);
        Tap(next);
        Play(0.1f);

        Assert.False(piece.IsPlaced);
        Assert.Equal(piece.Swatch.transform.position, piece.transform.position);
        Assert.Equal(0, Completions);
    }
}
