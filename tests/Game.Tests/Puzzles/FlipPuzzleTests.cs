using Puzzles.Flip;
using UnityEngine;
using Xunit;

public class FlipPuzzleTests : PuzzleTest
{
    [Fact]
    public void HerSideTurnsOverWhenSwipedFarEnoughOnceHisHas()
    {
        var puzzle = Add<FlipPuzzle>("Flip");
        var flap = (FlipPuzzleFlap)SceneFile.Get(puzzle, "_manualSide");
        var his = (Transform)SceneFile.Get(puzzle, "_automaticSide");
        flap.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.6f, 0.01f);
        bool solved = false, herFlipped = false;
        puzzle.OnPuzzleCompleteEvent += p => solved = true;
        puzzle.OnManualFlipped += () => herFlipped = true;
        Open(puzzle);
        puzzle.StartPuzzle(FlipPuzzle.Side.Automatic);

        var swipe = new Vector2(-400f, 0f);
        PlayerInput.Touch(OnScreen(flap.transform.position), swipe);
        Play(1f);
        Assert.InRange(flap.Rotation, -10f, 10f);

        Play(1f);
        PlayerInput.Touch(OnScreen(flap.transform.position), swipe * 0.1f);
        Play(2f);
        Assert.False(solved);

        PlayerInput.Touch(OnScreen(flap.transform.position), swipe);
        Play(2f);
        Assert.True(solved && herFlipped);
        Assert.Equal(180f, Mathf.Abs(flap.Rotation));
        Assert.Equal(180f, Quaternion.Angle(Quaternion.identity, his.localRotation), 1);
        AssertNoExceptions();
    }
}
