/*
 * Runs the credits scene and checks that its scroll rect moves on its own, stops after a drag,
 * reaches the end and hands over to the end landing scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CreditsTests : MenuTest
{
    [Fact]
    public void CreditsScrollByThemselvesPauseWhileDraggedAndContinueToTheEndScene()
    {
        LoadScene("scene_credits");
        var scroll = Find<ScrollRect>();
        Play(4f);
        float position = scroll.verticalNormalizedPosition;
        Assert.InRange(position, 0.01f, 0.99f);
        Play(1f);
        // In a ScrollRect 1 is the top and 0 the bottom, so a falling value means the credits have
        // moved on.
        Assert.True(scroll.verticalNormalizedPosition < position);
        PlayerInput.Drag(scroll.gameObject, new Vector2(40f, 0f));
        position = scroll.verticalNormalizedPosition;
        Play(0.25f);
        Assert.Equal(position, scroll.verticalNormalizedPosition, 4);
        Play(110f);
        Assert.Equal(0f, scroll.verticalNormalizedPosition);
        Tap("continueButton");
        PlayUntil("scene_end_landing");
        AssertNoExceptions();
    }
}
