/*
 * Checks that a dialogue box opened from the menu's new game button blocks the screen through the
 * fader, closes on an answer or a tap on the fader, and uses a separate landscape template.
 */
using Systems.DialogueBox;
using UnityEngine;
using Xunit;

public class DialogueBoxTests : MenuTest
{
    [Fact]
    public void ABoxHoldsTheScreenUntilAnsweredOrTheShadeIsTapped_LandscapeHasItsOwnBox()
    {
        Complete("wakeup");
        OpenMenu();
        Tap("newGameButton");
        Assert.True(DialogueBoxUI.IsActive && Named("fader").GetComponent<CanvasGroup>().blocksRaycasts);
        Tap("DialogueBoxButton_general/no");
        Assert.False(DialogueBoxUI.IsActive);
        Play(1f);
        Assert.Null(Find<DialogueBox>());

        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Tap("newGameButton");
        Assert.Equal("dialogueBoxLandscapeTemplate(Clone)", Find<DialogueBox>().name);
        // Dismissing by the shade acts as a no, so the completed level survives.
        Tap("fader");
        Assert.False(DialogueBoxUI.IsActive);
        Assert.True(PlayerData.Data.IsLevelComplete("wakeup"));
        AssertNoExceptions();
    }
}
