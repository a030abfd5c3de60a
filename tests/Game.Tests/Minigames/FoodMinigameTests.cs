/*
 * Plays the breakfast panel with two tapped food items. It checks that eating both fills the
 * progress bar, scales it away and completes the panel's content node, and that a second bite
 * tapped too quickly is ignored.
 */
using System.Linq;
using Levels.Minigames;
using Levels.Minigames.Food;
using Levels.Together;
using UnityEngine;
using Xunit;

public class FoodMinigameTests : GameTest
{
    [Fact]
    public void EatingTheBreakfastFillsTheBarAndCompletesThePanel()
    {
        var panel = MinigameScene.Begin("Breakfast", typeof(ContentNode), typeof(TogetherLevelPanelBreakfast)).GetComponent<TogetherLevelPanelBreakfast>();
        var game = (FoodMinigame)SceneFile.Get(panel, "_game");
        // Toast and Coffee are added as FoodMinigameItem children of the game's object.
        var food = new[] { "Toast", "Coffee" }.Select(name => MinigameScene.Add(game.gameObject, name, typeof(FoodMinigameItem)).GetComponent<FoodMinigameItem>()).ToArray();
        var bar = (MinigameProgressBar)SceneFile.Get(panel, "_bar");
        MinigameScene.Start(panel);
        Play(1.2f);
        // After 1.2 seconds the bar is expected to be shown at full scale.
        Assert.True(bar.transform.localScale == Vector3.one);

        PlayerInput.Tap(food[0].gameObject);
        PlayerInput.Tap(food[1].gameObject); // a bite too soon after the last one is not taken
        Play(0.3f);
        Assert.False(food[1].IsComplete);
        // Tapped again 0.3 seconds later, the bite is taken.
        PlayerInput.Tap(food[1].gameObject);
        Play(0.3f);
        Assert.InRange(bar.Value, 0.9f, 1f);
        Play(1f);

        Assert.All(food, item => Assert.True(item.IsComplete));
        // Once both items are eaten, the bar is scaled down to zero.
        Assert.True(bar.transform.localScale == Vector3.zero);
        Assert.Equal(ContentNode.State.Complete, panel.ContentNodeState);
        AssertNoExceptions();
    }
}
