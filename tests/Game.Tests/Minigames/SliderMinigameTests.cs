using UnityEngine;
using Xunit;

public class SliderMinigameTests : GameTest
{
    [Fact]
    public void DraggingTheHandleSlidesItAndLetGoItSpringsBack()
    {
        // The slider's track a quarter of the screen high long, as its scene sets it, its handle a tenth of a unit square.
        var slider = MinigameScene.Build<SliderMinigame>(s =>
        {
            // The handle's travel is 0.25 world units.
            SceneFile.Set(s, "_length", 0.25f);
            MinigameScene.Box(MinigameScene.Part<Touchable>(s, "_handleInput"), 0.1f, 0.1f);
        }, ui: false);
        var handle = MinigameScene.Part<Touchable>(slider, "_handleInput");
        float pushed = 0f;
        slider.OnChangedEvent += value => pushed = Mathf.Max(pushed, value);

        // A 200 pixel drag pushes the highest reported value into 0.3 to 0.6.
        PlayerInput.Drag(handle.gameObject, new Vector2(200f, 0f));
        Assert.InRange(pushed, 0.3f, 0.6f);
        // Once released, the handle springs back within three seconds.
        Play(3f);

        Assert.InRange(slider.Value, 0f, 0.01f);
        // The handle sits at value times length: a value of 0.5 would put it at 0.125.
        Assert.Equal(slider.Value * 0.25f, MinigameScene.Part<Transform>(slider, "_handleVisual").localPosition.x, 4);
        AssertNoExceptions();
    }
}
