/*
 * Checks, for each of the four frame renderers, that the dial puzzle's picture starts blurred (or
 * distorted, for the fourth frame) and clears to zero only once all three dials reach the
 * solution. TurnToSolution finds a dial's touchable through the input rows and drags it by the
 * amount that closes the gap to the solution.
 */
using System;
using Colorful;
using Puzzles.Dial;
using UnityEngine;
using Xunit;

public class DialPuzzleTests : PuzzleTest
{
    // How blurred (or distorted) the frame's picture is.
    private static float Effect(AbstractDialPuzzleRenderer renderer)
    {
        // The fourth frame's effect is the distortion value on its camera effect's material, and
        // the other frames use the blur amount; passing true includes inactive children in the
        // search.
        if (renderer is Frame4DialRenderer)
        {
            var effect = renderer.GetComponentInChildren<DialPuzzleCameraEffect>(true);
            return Get<Material>(effect, "_material").GetFloat("_Distortion");
        }
        return renderer.GetComponentInChildren<GaussianBlur>(true).Amount;
    }

    // Turns a dial by the drag that brings its value round to the solution, held still before lifting.
    private static void TurnToSolution(DialPuzzle puzzle, int dial)
    {
        var row = Get<Component>(Get<DialPuzzleInputRow[]>(Get<object>(puzzle, "_dialPuzzleInput"), "_dials")[dial], "_touchable");
        // Drags (1 - value) / 2 units to the right; for example, a dial at 0.4 moves 0.3 units.
        Drag(row, row.transform.position + Vector3.right * (1f - puzzle.DialValues[dial]) / 2f, 3);
        Play(1f);
    }

    [Theory]
    [InlineData(typeof(Frame1DialRenderer))]
    [InlineData(typeof(Frame2DialRenderer))]
    [InlineData(typeof(Frame3DialRenderer))]
    [InlineData(typeof(Frame4DialRenderer))]
    public void EachFramesPictureClearsOnceAllItsDialsAreTurnedToTheSolution(Type frame)
    {
        var puzzle = Add<DialPuzzle>("Dial");
        PuzzleScenes.Dial(puzzle, frame, 3);
        Open(puzzle);
        puzzle.StartPuzzle();
        puzzle.ShowPuzzle();
        Play(2f);
        var renderer = Get<AbstractDialPuzzleRenderer>(puzzle, "_dialPuzzleRenderer");
        Assert.True(Effect(renderer) > 0.1f);

        TurnToSolution(puzzle, 0);
        TurnToSolution(puzzle, 1);
        Assert.Equal(0, Completions);

        TurnToSolution(puzzle, 2);
        Assert.Equal(1, Completions);
        // The value must be exactly zero: the last dial removes the effect entirely.
        Assert.Equal(0f, Effect(renderer));
        AssertNoExceptions();
    }
}
