using Puzzles.Box;
using UnityEngine;
using Xunit;

public class BoxPuzzleTests : PuzzleTest
{
    [Fact]
    public void TheClosedBoxOpensOnceBothFlapsAreSwungPastUpright()
    {
        var puzzle = Add<BoxPuzzle>("Box");
        var (left, right) = ((BoxPuzzleFlap)SceneFile.Get(puzzle, "_left"), (BoxPuzzleFlap)SceneFile.Get(puzzle, "_right"));
        foreach (var (flap, x) in new[] { (left, -0.12f), (right, 0.12f) })
        {
            flap.transform.localPosition = new Vector3(x, 0f);
            flap.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.3f, 0.01f);
        }
        bool solved = false;
        puzzle.OnPuzzleCompleteEvent += p => solved = true;
        Open(puzzle);

        PlayerInput.Touch(OnScreen(left.transform.position), new Vector2(-400f, 0f));
        PlayerInput.Touch(OnScreen(right.transform.position), new Vector2(60f, 0f));
        Play(3f);
        Assert.Equal(BoxPuzzle.State.Opened, left.CurrentState);
        Assert.Equal(BoxPuzzle.State.Closed, right.CurrentState);
        Assert.False(solved);

        PlayerInput.Touch(OnScreen(right.transform.position), new Vector2(400f, 0f));
        Play(3f);
        Assert.True(solved);
        Assert.True(Played(puzzle, "_sfxGrab"));
        AssertNoExceptions();
    }
}
