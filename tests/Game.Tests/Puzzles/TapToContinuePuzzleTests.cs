using Puzzles.TapToContinuePuzzle;
using UnityEngine;
using Xunit;

public class TapToContinuePuzzleTests : PuzzleSceneTest
{
    // Its accept, touched on its art (a fifth of a unit wide), stands below the picture: a touch on the picture does nothing.
    [Fact]
    public void TappingItsAcceptSolvesItOnce()
    {
        var puzzle = Build<TapToContinuePuzzle>(p =>
        {
            var button = Get<Component>(p, "_accept");
            button.transform.localPosition = new Vector3(0f, -0.4f);
            button.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.1f);
        });
        var accept = Get<Touchable>(puzzle, "_accept");
        Touch(puzzle);
        Play(0.1f);
        Assert.Equal(0, Completions);

        Touch(accept);
        Play(0.1f);
        Assert.Equal(1, Completions);
        Assert.False(accept.GetComponent<Collider2D>().enabled);
        AssertNoExceptions();
    }
}
