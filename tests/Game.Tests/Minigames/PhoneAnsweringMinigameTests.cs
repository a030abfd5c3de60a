/*
 * Tests the phone answering minigame on a UI canvas. Buttons lays out its end and answer buttons
 * and gives each an Image. Each test builds the phone with it, starts the phone and taps one
 * button. It then reads the private _state to check that the call was answered, or, after a
 * decline, that it rings again or ends as completeOnCallEnded decides.
 */
using Levels.Minigames.PhoneAnswering;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhoneAnsweringMinigameTests : GameTest
{
    // The phone's two buttons (their images) side by side at its foot: end on the left, answer on the right.
    private static void Buttons(PhoneAnsweringMinigame phone)
    {
        foreach (var (field, x) in new[] { ("_endButton", -150f), ("_answerButton", 150f) })
        {
            var button = MinigameScene.Part<UISimpleButton>(phone, field);
            // Gives the button a graphic for the canvas's GraphicRaycaster to hit.
            button.gameObject.AddComponent<Image>();
            button.transform.localPosition = new Vector3(x, -400f);
        }
    }

    [Fact]
    public void AnsweringTheRingingPhoneAnswersTheCall()
    {
        // Built inside the adulthood 3 level scene. The decline test builds without one and so
        // gets the plain camera rig.
        var phone = MinigameScene.Build<PhoneAnsweringMinigame>(Buttons, levelScene: "scene_adulthood3");
        bool answered = false;
        phone.OnCallAnsweredEvent += () => answered = true;
        phone.StartPhone();
        Play(1f);

        Tap(MinigameScene.Part<UISimpleButton>(phone, "_answerButton"));

        Assert.True(answered);
        Assert.Equal(PhoneAnsweringMinigame.State.Answered, SceneFile.Get(phone, "_state"));
        AssertNoExceptions();
    }

    [Theory, InlineData(false), InlineData(true)]
    public void DecliningTheCallRingsAgainUnlessItEndsTheGame(bool completeOnCallEnded)
    {
        var phone = MinigameScene.Build<PhoneAnsweringMinigame>(p =>
        {
            p.completeOnCallEnded = completeOnCallEnded;
            Buttons(p);
        });
        int declined = 0;
        phone.OnCallEndedEvent += () => declined++;
        phone.StartPhone();
        Play(1f);

        Tap(MinigameScene.Part<UISimpleButton>(phone, "_endButton"));
        Assert.Equal(1, declined);
        // Right after the decline, the phone has left the ringing state.
        Assert.NotEqual(PhoneAnsweringMinigame.State.Ringing, SceneFile.Get(phone, "_state"));
        Play(2.1f);

        // 2.1 seconds later the phone rings again, unless the flag makes a decline end it.
        var expected = completeOnCallEnded ? PhoneAnsweringMinigame.State.Ended : PhoneAnsweringMinigame.State.Ringing;
        Assert.Equal(expected, SceneFile.Get(phone, "_state"));
        AssertNoExceptions();
    }
}
