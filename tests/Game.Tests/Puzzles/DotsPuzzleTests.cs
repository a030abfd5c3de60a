/*
 * Checks that the dots puzzle accepts strokes only in the dots' order and reveals the picture's
 * colours at the end. Three dots, 0.2 apart along x and centred on the layer, are added to the
 * interaction layer and listed in its _dots field.
 */
using Puzzles.Dots;
using UnityEngine;
using Xunit;

public class DotsPuzzleTests : PuzzleTest
{
    [Fact]
    public void StrokesJoiningTheDotsInOrderRevealTheColours()
    {
        var puzzle = Add<DotsPuzzle>("Dots");
        var layer = Get<DotsPuzzleInteractionLayer>(puzzle, "_interactionLayer");
        var image = Get<DotsPuzzleImageLayer>(puzzle, "_revealLayer");
        var dots = new[] { Add<DotsPuzzleDot>("Dot:00", layer), Add<DotsPuzzleDot>("Dot:01", layer), Add<DotsPuzzleDot>("Dot:02", layer) };
        PuzzleScenes.Point(layer, "_dots", new System.Collections.Generic.List<DotsPuzzleDot>(dots));
        for (int i = 0; i < dots.Length; i++)
        {
            dots[i].transform.localPosition = new Vector3(0.2f * (i - 1), 0f);
            dots[i].GetComponent<SphereCollider>().radius = 0.08f;
        }
        Open(puzzle);
        puzzle.StartPuzzle();

        // A stroke from the last dot is out of order, while one from the first dot to the middle
        // must advance the layer to index 1.
        Drag(dots[2], dots[1].transform.position);
        Drag(dots[0], dots[1].transform.position);
        Play(0.5f);
        Assert.Equal(1, layer.CurrentIndex);
        Assert.Equal(0, Completions);

        Drag(dots[1], dots[2].transform.position);
        Play(2.5f);
        Assert.Equal(1, Completions);
        // After the last stroke, the colours must be shown at full opacity.
        Assert.Equal(1f, image.GetComponent<SpriteRenderer>().material.GetFloat("_ColorOpacity"));
        AssertNoExceptions();
    }
}
