using Levels.Minigames.Dial;
using Puzzles.PhotoApp;
using UnityEngine;
using Xunit;

public class DialMinigameTests : GameTest
{
    // The photo app's focus dial: slow drags turn it; at either end of its range, at rest, it is solved.
    [Fact]
    public void DraggingTheDialToTheEndOfItsRangeSolvesItUntilThePhotoIsTaken()
    {
        var ui = MinigameScene.Begin("PhotoAppUI", typeof(PhotoAppPuzzleUI)).GetComponent<PhotoAppPuzzleUI>();
        var dial = (DialMinigame)SceneFile.Get(ui, "_slider");
        var touch = (Component)SceneFile.Get(dial, "_touchable");
        // The dial touched on a strip across the screen, the shutter button below it.
        MinigameScene.Box(touch, 0.6f, 0.15f);
        var shutter = (Component)SceneFile.Get(ui, "_button");
        shutter.transform.localPosition = new Vector3(0f, -0.4f);
        MinigameScene.Box(shutter, 0.15f, 0.15f);
        float value = -1f;
        bool solved = false, photo = false;
        dial.OnInput += (v, id, s) => { value = v; solved = s; };
        ui.OnPhotoTakeEvent += () => photo = true;
        MinigameScene.Start(ui);
        // At start, the dial reports a value near the middle of its range.
        Assert.InRange(value, 0.4f, 0.6f);

        float start = value;
        PlayerInput.Drag(touch.gameObject, new Vector2(60f, 0f));
        Assert.True(value > start && !solved);
        // Up to ten more drags, stopping as soon as the dial is solved.
        for (int i = 0; i < 10 && !solved; i++) PlayerInput.Drag(touch.gameObject, new Vector2(60f, 0f));
        // Solved means the dial rests at either end of its range.
        Assert.True(value > 0.9f || value < 0.1f);

        Tap(shutter);
        float taken = value;
        // Once the photo is taken, dragging back changes neither the value nor the solved flag.
        PlayerInput.Drag(touch.gameObject, new Vector2(-60f, 0f));
        Assert.True(photo && solved);
        Assert.Equal(taken, value);
        AssertNoExceptions();
    }
}
