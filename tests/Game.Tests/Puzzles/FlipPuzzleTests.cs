/*
 * Checks that her side of the flip puzzle, started on his automatic side, turns over only once his
 * side has turned and she is swiped far enough. The test also asserts her flip event and a half
 * turn on each side.
 */
using Puzzles.Flip;
using UnityEngine;
using Xunit;

public class FlipPuzzleTests : PuzzleTest
{
    [Fact]
    public void HerSideTurnsOverWhenSwipedFarEnoughOnceHisHas()
    {
        var puzzle = Add<FlipPuzzle>("Flip");
        var flap = Get<FlipPuzzleFlap>(puzzle, "_manualSide");
        var his = Get<Transform>(puzzle, "_automaticSide");
        flap.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.6f, 0.01f);
        bool herFlipped = false;
        puzzle.OnManualFlipped += () => herFlipped = true;
        Open(puzzle);
        puzzle.StartPuzzle(FlipPuzzle.Side.Automatic);

        var swipe = new Vector2(-400f, 0f);
        // A swipe made right after the start must leave her flap within 10 degrees of flat.
        Touch(flap, swipe);
        Play(1f);
        Assert.InRange(flap.Rotation, -10f, 10f);

        Play(1f);
        // A tenth of the swipe must not flip her side.
        Touch(flap, swipe * 0.1f);
        Play(2f);
        Assert.Equal(0, Completions);

        Touch(flap, swipe);
        Play(2f);
        Assert.True(Completions == 1 && herFlipped);
        Assert.Equal(180f, Mathf.Abs(flap.Rotation));
        // His side must end half a turn from identity, to within a degree.
        Assert.Equal(180f, Quaternion.Angle(Quaternion.identity, his.localRotation), 1);
        AssertNoExceptions();
    }
}
