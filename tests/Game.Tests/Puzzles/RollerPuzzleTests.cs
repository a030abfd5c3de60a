using Puzzles.Roller;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RollerPuzzleTests : PuzzleTest
{
    // The code gives the roller no goal: it builds its canvas and a scrolling roller, and stays unsolved.
    // It draws nothing on the roller (no graphic), so a finger put on it finds nothing there to scroll.
    [Fact]
    public void ItBuildsAScreenCanvasWithAVerticalRollerThatNoTouchReachesAndNeverSolves()
    {
        var puzzle = Add<RollerPuzzle>("RollerPuzzle");
        Open(puzzle);
        var canvas = puzzle.GetComponentInChildren<Canvas>();
        var roller = canvas.GetComponentInChildren<RollerPuzzleRoller>();
        var scroll = roller.GetComponent<ScrollRect>();
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);
        // A portrait reference resolution of 1080 by 1920.
        Assert.Equal(new Vector2(1080f, 1920f), canvas.GetComponent<CanvasScaler>().referenceResolution);
        Assert.True(scroll.vertical && !scroll.horizontal);
        // Unrestricted: no elastic pull back, so a scrolled roller would stay where it was left.
        Assert.Equal(ScrollRect.MovementType.Unrestricted, scroll.movementType);
        Assert.Equal(new Vector2(1f, 0f), scroll.content.anchorMax);

        PlayerInput.Drag(roller.gameObject, new Vector2(0f, 300f));
        Play(2f);
        // Nothing receives the 300-pixel drag, so the content stays put.
        Assert.Equal(0f, scroll.content.anchoredPosition.y);
        Assert.Equal(0, Completions);
        AssertNoExceptions();
    }
}
