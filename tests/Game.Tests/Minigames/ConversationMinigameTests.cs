/*
 * Builds the together level's movie panel with its conversation minigame and taps its button: a
 * second tap before the reply adds nothing, and after four exchanges of two bubbles each the panel
 * is complete.
 */
using Levels.Minigames.Conversation;
using Levels.Together;
using UnityEngine;
using Xunit;

public class ConversationMinigameTests : GameTest
{
    [Fact]
    public void FourExchangesOfBubblesCompleteTheMoviePanel()
    {
        var panel = MinigameScene.Begin("Movie", typeof(ContentNode), typeof(TogetherLevelPanelMovie)).GetComponent<TogetherLevelPanelMovie>();
        var button = ((Component)SceneFile.Get(SceneFile.Get(panel, "_game"), "_button")).gameObject;
        MinigameScene.Box(button.transform, 0.3f, 0.15f);
        MinigameScene.Start(panel);
        Play(1f);

        PlayerInput.Tap(button);
        PlayerInput.Tap(button); // no new bubble of hers before his reply
        Assert.Single(Object.FindObjectsOfType<ConversationMinigameBubble>());
        for (int i = 0; i < 4; i++)
        {
            Play(1.2f);
            // After exchange i there are 2i + 2 bubbles, one of hers and his reply each time; no
            // tap follows the fourth.
            Assert.Equal(2 * i + 2, Object.FindObjectsOfType<ConversationMinigameBubble>().Length);
            if (i < 3) PlayerInput.Tap(button);
        }

        Assert.Equal(ContentNode.State.Complete, panel.ContentNodeState);
        AssertNoExceptions();
    }
}
