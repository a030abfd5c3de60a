/*
 * Checks that painting strokes over the dream picture reveals it once enough is covered, and that
 * a stroke before the puzzle starts leaves its camera off.
 */
using Puzzles.Dream;
using UnityEngine;
using Xunit;

public class DreamPuzzleTests : PuzzleTest
{
    // A finger drawn across the picture's width at that height.
    private static void Stroke(float y)
    {
        // The stroke runs from x -0.24 to 0.24 in world units, converted to screen points.
        var from = OnScreen(new Vector3(-0.24f, y));
        PlayerInput.Touch(from, OnScreen(new Vector3(0.24f, y)) - from);
        Play(0.2f);
    }

    [Fact]
    public void PaintingOverMostOfThePictureRevealsIt()
    {
        var puzzle = Add<DreamPuzzle>("Dream");
        PuzzleScenes.Dream(puzzle);
        var renderer = Get<DreamPuzzleRenderer>(puzzle, "_renderer");
        Open(puzzle);
        Stroke(0f);
        Assert.False(Get<Camera>(renderer, "_camera").gameObject.activeSelf);

        puzzle.StartPuzzle();
        Assert.True(Get<Camera>(renderer, "_camera").enabled);
        // One band at 0.1875 is not enough, while two more at 0.0625 and -0.0625 must complete the
        // puzzle.
        Stroke(0.1875f);
        Assert.Equal(0, Completions);

        Stroke(0.0625f);
        Stroke(-0.0625f);
        Assert.Equal(1, Completions);
        AssertNoExceptions();
    }
}
