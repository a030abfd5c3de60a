using Puzzles.TapToContinuePuzzle;
using UnityEngine;
using Xunit;

public class TapToContinuePuzzleTests : PuzzleTest
{
    // Its accept, touched on its art (a fifth of a unit wide), stands below the picture: a touch on the picture does nothing.
    [Fact]
    public void TappingItsAcceptSolvesItOnce()
    {
        var puzzle = Add<TapToContinuePuzzle>("TapToContinuePuzzle");
        var accept = Get<Touchable>(puzzle, "_accept");
        accept.transform.localPosition = new Vector3(0f, -0.4f);
        accept.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.1f);
        Open(puzzle);
        // The puzzle's centre is away from the accept box, which spans -0.45 to -0.35 on y.
        Touch(puzzle);
        Play(0.1f);
        Assert.Equal(0, Completions);

        Touch(accept);
        Play(0.1f);
        Assert.Equal(1, Completions);
        // The box is switched off once solved, so a second touch can't complete it again.
        Assert.False(accept.GetComponent<Collider2D>().enabled);
        AssertNoExceptions();
    }
}
