/*
 * Builds the crush level's timeline controller with three buttons and checks both modes: in single
 * mode 110 centre taps finish the timeline, in double mode the centre button is hidden, only
 * alternating presses count and progress drains to zero within a second.
 */
using Levels.Crush;
using Puzzles.Timeline;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrushLevelTimelineControllerTests : GameTest
{
    /// <summary>
    /// Sets the button mode in the private field before the controller starts, gives each button an
    /// image and a place on screen, and returns the controller's TimelinePuzzle.
    /// </summary>
    private static TimelinePuzzle Timeline(CrushLevelTimelineController.ButtonMode mode, out CrushLevelTimelineController controller)
    {
        controller = MinigameScene.Build<CrushLevelTimelineController>(c =>
        {
            SceneFile.Set(c, "_buttonMode", mode);
            // Each button its image, the left and right ones either side of the centre one.
            foreach (var (field, x) in new[] { ("_buttonCenter", 0f), ("_buttonLeft", -200f), ("_buttonRight", 200f) })
            {
                var button = MinigameScene.Part<UISimpleButton>(c, field);
                button.gameObject.AddComponent<Image>();
                button.transform.localPosition = new Vector3(x, -400f);
            }
        });
        return controller.GetComponent<TimelinePuzzle>();
    }

    [Fact]
    public void PressingTheButtonFastEnoughPlaysTheTimelineToTheEnd()
    {
        var timeline = Timeline(CrushLevelTimelineController.ButtonMode.Single, out var controller);
        bool complete = false;
        timeline.OnPuzzleCompleteEvent += p => complete = true;

        for (int i = 0; i < 110; i++) Tap(MinigameScene.Part<UISimpleButton>(controller, "_buttonCenter"));
        Play(0.1f);

        Assert.True(complete);
        AssertNoExceptions();
    }

    [Fact]
    public void WithTwoButtonsOnlyAlternatePressesCountAndTheTimelineRunsBackUnpressed()
    {
        var timeline = Timeline(CrushLevelTimelineController.ButtonMode.Double, out var controller);
        var left = MinigameScene.Part<UISimpleButton>(controller, "_buttonLeft");
        var right = MinigameScene.Part<UISimpleButton>(controller, "_buttonRight");
        Assert.False(MinigameScene.Part<UISimpleButton>(controller, "_buttonCenter").gameObject.activeSelf);

        Tap(left);
        Tap(left);
        Tap(right);
        // The repeated left tap is ignored, so two counted presses give 0.02, that is 0.01 each.
        Assert.Equal(0.02f, timeline.Progress, 4);
        Play(1f);

        Assert.Equal(0f, timeline.Progress, 4);
    }
}
