/*
 * Tests the tear-away puzzle with two pieces. Build marks the right piece static, places the
 * pieces 0.3 apart with colliders, and opens the puzzle. Dragging both pieces 300 pixels up tears
 * off only the loose one, which fades out and completes the puzzle. A 60-pixel drag lifts a piece,
 * but the piece then returns to its place.
 */
using Puzzles.TearAway;
using UnityEngine;
using Xunit;

public class TearAwayPuzzleTests : PuzzleTest
{
    // Two pieces side by side, the right one static (it stays when the rest is torn away).
    private TearAwayPuzzle Build()
    {
        var puzzle = Add<TearAwayPuzzle>("TearAwayPuzzle");
        var pieces = Get<TearAwayPuzzlePiece[]>(puzzle, "_pieces");
        SceneFile.Set(puzzle, "_staticPieces", new[] { pieces[1] });
        for (int i = 0; i < 2; i++)
        {
            pieces[i].transform.localPosition = new Vector3(i == 0 ? -0.15f : 0.15f, 0f);
            pieces[i].gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        }
        Open(puzzle);
        return puzzle;
    }

    [Fact]
    public void TearingTheLoosePieceAwaySolvesIt()
    {
        var puzzle = Build();
        var pieces = Get<TearAwayPuzzlePiece[]>(puzzle, "_pieces");
        // The static piece is dragged as well but stays unsolved, so it neither blocks nor counts
        // towards completion.
        Touch(pieces[1], new Vector2(0f, 300f));
        Touch(pieces[0], new Vector2(0f, 300f));
        Play(1.1f);

        Assert.Equal(1, Completions);
        Assert.True(pieces[0].IsSolved);
        Assert.False(pieces[1].IsSolved);
        // A torn piece ends with its sprite fully transparent.
        Assert.Equal(0f, pieces[0].GetComponentInChildren<SpriteRenderer>().color.a);
        AssertNoExceptions();
    }

    [Fact]
    public void APieceMovedLessThanTheDragDistanceGoesBack()
    {
        var puzzle = Build();
        var piece = Get<TearAwayPuzzlePiece[]>(puzzle, "_pieces")[0];
        Touch(piece, new Vector2(0f, 60f));
        // Just after the touch the piece sits above 0.03, so it followed the finger; 1.1 s later
        // it is back at its exact start.
        Assert.True(piece.transform.localPosition.y > 0.03f);
        Play(1.1f);

        Assert.Equal(0, Completions);
        Assert.Equal(new Vector3(-0.15f, 0f), piece.transform.localPosition);
    }
}
