/*
 * Checks that the box puzzle opens only when both of its flaps have been swung far enough. Each
 * flap is laid out 0.12 units to one side of centre, with a thin collider to touch.
 */
using Puzzles.Box;
using UnityEngine;
using Xunit;

public class BoxPuzzleTests : PuzzleTest
{
    [Fact]
    public void TheClosedBoxOpensOnceBothFlapsAreSwungPastUpright()
    {
        var puzzle = Add<BoxPuzzle>("Box");
        var (left, right) = (Get<BoxPuzzleFlap>(puzzle, "_left"), Get<BoxPuzzleFlap>(puzzle, "_right"));
        foreach (var (flap, x) in new[] { (left, -0.12f), (right, 0.12f) })
        {
            flap.transform.localPosition = new Vector3(x, 0f);
            flap.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.3f, 0.01f);
        }
        Open(puzzle);

        // A 400-pixel swipe opens the left flap, while a 60-pixel one leaves the right flap
        // closed, so nothing completes.
        Touch(left, new Vector2(-400f, 0f));
        Touch(right, new Vector2(60f, 0f));
        Play(3f);
        Assert.Equal(BoxPuzzle.State.Opened, left.CurrentState);
        Assert.Equal(BoxPuzzle.State.Closed, right.CurrentState);
        Assert.Equal(0, Completions);

        Touch(right, new Vector2(400f, 0f));
        Play(3f);
        Assert.Equal(1, Completions);
        // The grab sound must have played during the flaps' swings.
        Assert.True(Played(puzzle, "_sfxGrab"));
        AssertNoExceptions();
    }
}
