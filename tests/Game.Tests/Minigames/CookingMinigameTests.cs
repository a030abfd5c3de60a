using Levels.Minigames.Cooking;
using Levels.Together;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CookingMinigameTests : GameTest
{
    // The minigame's progress has no end: it grows while the pan is shaken (and as it settles), and the
    // panel completes once it passes the panel's target.
    [Fact]
    public void ShakingThePanRaisesProgressUntilThePanelCompletes()
    {
        var panel = MinigameScene.Begin("Cooking", typeof(ContentNode), typeof(TogetherLevelPanelCooking)).GetComponent<TogetherLevelPanelCooking>();
        var game = (CookingMinigame)SceneFile.Get(panel, "_game");
        // The pan's touch pad, its image 600 pixels square, on the panel's screen canvas.
        var canvas = MinigameScene.Add(panel.gameObject, "Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        // A canvas with a raycaster lets drags hit the pad's image.
        game.transform.SetParent(canvas.transform, false);
        ((RectTransform)game.transform).sizeDelta = new Vector2(600f, 600f);
        game.gameObject.AddComponent<Image>();
        MinigameScene.Start(panel);
        Play(1f);
        Assert.Equal(0f, game.Progress);

        // The loop makes up to 100 drags and stops as soon as the panel completes.
        for (int i = 0; i < 100 && panel.ContentNodeState != ContentNode.State.Complete; i++)
        {
            PlayerInput.Drag(game.gameObject, new Vector2(40f, 40f));
        }
        Assert.Equal(ContentNode.State.Complete, panel.ContentNodeState);
        float progress = game.Progress;
        // The panel completes only once progress has reached at least 5.
        Assert.True(progress >= 5f);

        PlayerInput.Drag(game.gameObject, new Vector2(40f, 40f));
        // Progress keeps growing after the panel is complete; it has no cap.
        Assert.True(game.Progress > progress);
        AssertNoExceptions();
    }
}
