/*
 * Plays the chapter, pressing the start button, turning the clock by 2.2, pressing two nav
 * buttons, tapping the call button and pressing the end button, then checks the hand-on.
 */
using Levels.Minigames.AnalogClock;
using Levels.Sadness;
using Xunit;

public class SadnessLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ClockTurnedAndMumCalledHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_sadness);
        var level = Find<SadnessLevel>();
        TapWhenShown(Field<NavButton>(level, "_startButton"));
        var clock = Reach<SadnessLevelClockPanel>();
        PlayerInput.Turn(Field<AnalogClockMinigame>(clock, "_clock").gameObject, 2.2f);
        TapWhenShown(Field<NavButton>(clock, "_nextButton"));
        TapWhenShown(Field<NavButton>(level, "_nextButton"));
        // The call button is tapped as soon as its panel has started, without TapWhenShown's wait.
        Tap(Field<UISimpleButton>(Reach<SadnessLevelCallPanel>(), "_callButton"));
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        AssertHandedOn(Scenes.scene_sadness);
    }
}
