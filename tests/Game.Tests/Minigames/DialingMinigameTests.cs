/*
 * Builds the dialing minigame's phone in a bare scene, wires ten digit keys and the delete and
 * call buttons into its serialized fields, then drives it with taps and checks the shown number
 * and the completion event. Key places each button where a finger can hit it. The test types too
 * many digits, deletes one, tries a short call, then completes the number and calls.
 */
using Levels.Minigames.Dialing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialingMinigameTests : GameTest
{
    /// <summary>
    /// Gives the named button of owner a world position and a 0.15 square touch box, the same as
    /// the key spacing, so neighbouring keys meet edge to edge.
    /// </summary>
    private static void Key(Component owner, string button, float x, float y)
    {
        var key = (Component)SceneFile.Get(owner, button);
        key.transform.position = new Vector3(x, y);
        MinigameScene.Box(key, 0.15f, 0.15f);
    }

    // Only Krish's number calls: a number short of it is not called; ten digits at most.
    [Fact]
    public void KrishsNumberIsCalled()
    {
        var game = MinigameScene.Begin("Phone", typeof(DialingMinigame)).GetComponent<DialingMinigame>();
        var text = (Text)SceneFile.Get(game, "_currentText");
        // A phone's keypad (1 to 9 in rows, 0 below them), delete and call under it, each touched on its own box.
        var keys = new DialingMinigameButton[10];
        for (int digit = 0; digit < 10; digit++)
        {
            keys[digit] = SceneFile.Add(game, "key" + digit, typeof(DialingMinigameButton)).GetComponent<DialingMinigameButton>();
            SceneFile.Set(keys[digit], "_value", digit.ToString());
            // Puts the keys on a grid three wide: 1 to 9 take places 0 to 8 and 0 takes place 10.
            // For 0 that gives x = -0.15 + 0.15 × (10 % 3) = 0 and y = 0.3 − 0.15 × (10 / 3) =
            // -0.15.
            int place = digit == 0 ? 10 : digit - 1;
            Key(keys[digit], "_button", -0.15f + 0.15f * (place % 3), 0.3f - 0.15f * (place / 3));
        }
        SceneFile.Set(game, "_buttons", keys);
        Key(game, "_deleteButton", -0.15f, -0.35f);
        Key(game, "_callButton", 0.15f, -0.35f);
        bool called = false;
        game.OnMinigameComplete += () => called = true;
        MinigameScene.Start(game);

        // Eleven digits are tapped, but the display is expected to stop at ten.
        foreach (char digit in "04915701101") Tap((Component)SceneFile.Get(keys[digit - '0'], "_button"));
        Assert.Equal("0491570110", text.text);
        // Delete leaves nine digits, and calling with them must not complete the game.
        Tap((Component)SceneFile.Get(game, "_deleteButton"));
        Tap((Component)SceneFile.Get(game, "_callButton"));
        Assert.False(called);

        Tap((Component)SceneFile.Get(keys[0], "_button"));
        Tap((Component)SceneFile.Get(game, "_callButton"));
        // A key tapped after the call is expected to leave the number unchanged.
        Tap((Component)SceneFile.Get(keys[1], "_button"));

        Assert.True(called);
        Assert.Equal("0491570110", text.text);
        AssertNoExceptions();
    }
}
