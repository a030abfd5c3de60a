using Puzzles.TapToContinuePuzzle;
using UnityEngine;
using Xunit;

public class TapToContinuePuzzleTests : PuzzleSceneTest
{
    [Fact]
    public void TappingItsAcceptSolvesItOnce()
    {
        var puzzle = Build<TapToContinuePuzzle>(p => Get<Component>(p, "_accept").gameObject.AddComponent<BoxCollider2D>());
        var accept = Get<Touchable>(puzzle, "_accept");
        Tap(puzzle);
        Play(0.1f);
        Assert.Equal(0, Completions);

        Touch(accept);
        Play(0.1f);
        Assert.Equal(1, Completions);
        Assert.False(accept.GetComponent<Collider2D>().enabled);
        AssertNoExceptions();
    }
}
