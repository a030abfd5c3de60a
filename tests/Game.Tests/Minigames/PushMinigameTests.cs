/*
 * Tests the push minigame outside a canvas. Button boxes its button, and each test starts the
 * game, taps the button and plays on. One test checks that enough taps bring the reported value to
 * 1 and complete the game; the other checks that the value sinks back to about zero when left
 * alone.
 */
using Levels.Minigames.Push;
using Xunit;

public class PushMinigameTests : GameTest
{
    // The button's art, a third of a unit square, is what a finger presses.
    private static void Button(PushMinigame push)
    {
        MinigameScene.Box(MinigameScene.Part<UISimpleButton>(push, "_button"), 0.3f, 0.3f);
    }

    [Fact]
    public void PressingTheButtonOftenEnoughPushesItToTheEnd()
    {
        var push = MinigameScene.Build<PushMinigame>(Button, ui: false);
        bool complete = false;
        float value = 0f;
        push.OnCompleteEvent += () => complete = true;
        push.OnValueChangedEvent += v => value = v;
        push.StartMinigame();

        // Fifteen taps in a row, then 3 seconds, are expected to reach the end.
        for (int i = 0; i < 15; i++) Tap(MinigameScene.Part<UISimpleButton>(push, "_button"));
        Play(3f);

        Assert.True(complete);
        Assert.Equal(1f, value);
        AssertNoExceptions();
    }

    [Fact]
    public void LeftAloneThePushSinksBack()
    {
        var push = MinigameScene.Build<PushMinigame>(Button, ui: false);
        push.StartMinigame();
        for (int i = 0; i < 5; i++) Tap(MinigameScene.Part<UISimpleButton>(push, "_button"));
        Play(0.3f);
        // Five taps lift the value above 0.2 within 0.3 seconds.
        Assert.True(push.Value > 0.2f);

        Play(3f);

        // Three idle seconds then bring it below 0.01.
        Assert.True(push.Value < 0.01f);
    }
}
