/*
 * Lays out a two-point path, its touch area and the camera by hand, then taps ahead on the path.
 * It checks that the visualiser's target pin moves to the tap while the puzzle's position stays at
 * zero and the puzzle never completes.
 */
using Puzzles.Navigation;
using UnityEngine;
using Xunit;

public class NavigationPuzzleTests : PuzzleTest
{
    // The code never advances the current position: a tap on the path ahead only sets the target and its pin.
    [Fact]
    public void ATapAheadOnThePathPinsTheTargetButTheJourneyNeverMoves()
    {
        var visualiser = Add<NavigationPuzzleVisualiser>("NavigationPuzzle");
        var puzzle = visualiser.GetComponent<NavigationPuzzle>();
        var points = Get<System.Collections.Generic.List<NavigationPuzzlePoint>>(puzzle, "_points");
        points[0].transform.localPosition = new Vector3(-0.2f, 0f);
        points[1].transform.localPosition = new Vector3(0.2f, 0f);
        // The 0.6 by 0.2 touch area covers both points at x = ±0.2 and the tap at (0.1, 0.05).
        Get<Touchable>(puzzle, "_touchable").gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.2f);
        var camera = Get<Camera>(puzzle, "_camera");
        camera.orthographic = true;
        // An orthographic size of 0.5 shows one world unit vertically, and the camera sits one
        // unit back from the path's plane.
        camera.orthographicSize = 0.5f;
        camera.transform.position = new Vector3(0f, 0f, -1f);
        Open(puzzle);
        var pin = Get<Transform>(visualiser, "_targetIndicator");
        PlayerInput.Touch(OnScreen(new Vector3(0.1f, 0.05f)), Vector2.zero);
        Play(2f);

        // The pin's x must match the tapped world x to three decimal places.
        Assert.Equal(0.1f, pin.localPosition.x, 3);
        Assert.Equal(Vector3.one, pin.localScale);
        Assert.Equal(0f, Get<float>(puzzle, "_currentPosition"));
        Assert.Equal(0, Completions);
        AssertNoExceptions();
    }
}
