using Puzzles.Roller;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RollerPuzzleTests : PuzzleSceneTest
{
    // The code gives the roller no goal: it builds its canvas and a scrolling roller, and stays unsolved.
    [Fact]
    public void ItBuildsAScreenCanvasWithAVerticalRollerThatScrollsButNeverSolves()
    {
        var puzzle = Build<RollerPuzzle>();
        var canvas = puzzle.GetComponentInChildren<Canvas>();
        var roller = canvas.GetComponentInChildren<RollerPuzzleRoller>();
        var scroll = roller.GetComponent<ScrollRect>();
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);
        Assert.Equal(new Vector2(1080f, 1920f), canvas.GetComponent<CanvasScaler>().referenceResolution);
        Assert.True(scroll.vertical && !scroll.horizontal);
        Assert.Equal(ScrollRect.MovementType.Unrestricted, scroll.movementType);
        Assert.Equal(new Vector2(1f, 0f), scroll.content.anchorMax);

        PlayerInput.Drag(roller.gameObject, new Vector2(0f, 300f));
        Play(2f);
        Assert.True(scroll.content.anchoredPosition.y > 0f);
        Assert.Equal(0, Completions);
        AssertNoExceptions();
    }
}
