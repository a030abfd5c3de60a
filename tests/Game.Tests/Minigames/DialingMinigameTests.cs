using Levels.Minigames.Dialing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialingMinigameTests : GameTest
{
    private static void Key(Component owner, string button, float x, float y)
    {
        var key = (Component)SceneFile.Get(owner, button);
        key.transform.position = new Vector3(x, y);
        MinigameScene.Box(key, 0.15f, 0.15f);
    }

    // The number dialled is never checked against the one the code holds: any number is called.
    [Fact]
    public void AnyNumberOfUpToTenDigitsIsCalled()
    {
        var game = MinigameScene.Begin("Phone", typeof(DialingMinigame)).GetComponent<DialingMinigame>();
        var keys = (DialingMinigameButton[])SceneFile.Get(game, "_buttons");
        SceneFile.Set(keys[0], "_value", "1");
        SceneFile.Set(keys[1], "_value", "2");
        var text = (Text)SceneFile.Get(game, "_currentText");
        // The two keys side by side, delete and call below them, each touched on its own box.
        Key(keys[0], "_button", -0.15f, 0f);
        Key(keys[1], "_button", 0.15f, 0f);
        Key(game, "_deleteButton", -0.15f, -0.2f);
        Key(game, "_callButton", 0.15f, -0.2f);
        bool called = false;
        game.OnMinigameComplete += () => called = true;
        MinigameScene.Start(game);

        for (int i = 0; i < 11; i++) Tap((Component)SceneFile.Get(keys[i % 2], "_button"));
        Assert.Equal("1212121212", text.text);
        Tap((Component)SceneFile.Get(game, "_deleteButton"));
        Assert.Equal("121212121", text.text);
        Tap((Component)SceneFile.Get(game, "_callButton"));
        Tap((Component)SceneFile.Get(keys[0], "_button"));

        Assert.True(called);
        Assert.Equal("121212121", text.text);
        AssertNoExceptions();
    }
}
