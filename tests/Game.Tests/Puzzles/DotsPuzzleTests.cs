using Puzzles.Dots;
using UnityEngine;
using Xunit;

public class DotsPuzzleTests : PuzzleTest
{
    [Fact]
    public void StrokesJoiningTheDotsInOrderRevealTheColours()
    {
        var puzzle = Add<DotsPuzzle>("Dots");
        var layer = (DotsPuzzleInteractionLayer)SceneFile.Get(puzzle, "_interactionLayer");
        var image = (DotsPuzzleImageLayer)SceneFile.Get(puzzle, "_revealLayer");
        var dots = new[] { Add<DotsPuzzleDot>("Dot:00", layer), Add<DotsPuzzleDot>("Dot:01", layer), Add<DotsPuzzleDot>("Dot:02", layer) };
        PuzzleScenes.Point(layer, "_dots", new System.Collections.Generic.List<DotsPuzzleDot>(dots));
        for (int i = 0; i < dots.Length; i++)
        {
            dots[i].transform.localPosition = new Vector3(0.2f * (i - 1), 0f);
            dots[i].GetComponent<SphereCollider>().radius = 0.08f;
        }
        bool solved = false;
        puzzle.OnPuzzleCompleteEvent += p => solved = true;
        Open(puzzle);
        puzzle.StartPuzzle();

        Drag(dots[2], dots[1].transform.position);
        Drag(dots[0], dots[1].transform.position);
        Play(0.5f);
        Assert.Equal(1, layer.CurrentIndex);
        Assert.False(solved);

        Drag(dots[1], dots[2].transform.position);
        Play(2.5f);
        Assert.True(solved);
        Assert.Equal(1f, image.GetComponent<SpriteRenderer>().material.GetFloat("_ColorOpacity"));
        AssertNoExceptions();
    }
}
