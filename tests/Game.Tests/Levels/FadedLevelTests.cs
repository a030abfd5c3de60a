/*
 * Plays the Faded chapter from its year card to its end, panel by panel in scene order, through
 * the shared day-level helpers, then checks mum's replies and the night sky before tapping the end
 * button and expecting a hand-on.
 */
using Levels.Faded;
using Levels.Minigames.MomTalking;
using UnityEngine;
using Xunit;

public class FadedLevelTests : DayLevelTest
{
    [Fact]
    public void ADayGrownApartHandsOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_faded);
        Tap(Reach<FadedLevelYearPanel>());
        TapWhenShown(Field<NavButton>(Reach<FadedLevelTitlePanel>(), "_navButton"));
        Snooze<FadedLevelPanelSleepingMorning>();
        Brush<FadedLevelPanelBathroom>();
        Match<FadedLevelPanelWork>();
        Scroll<FadedLevelPanelTrainNight>();
        Eat<FadedLevelPanelDinner>();
        CallMum<FadedLevelPanelPhone, FadedLevelPanelMom>();
        // Her visit is among mum's replies at least once before the talk ends.
        Assert.NotEqual(0, Field<MomTalkingMinigame>(Find<FadedLevelPanelMom>(), "_game").GetKeyDisplayCount(FadedLevelPanelMom.KEY_FORMAT + "visit"));
        // The sky darkens to the night's.
        Assert.Equal(Reach<FadedLevelPanelSleepingNight>().BackgroundColor.value, Camera.main.backgroundColor);
        // The end button is read from the level itself, not from the night panel.
        TapWhenShown(Field<NavButton>(Find<FadedLevel>(), "_endButton"));
        AssertHandedOn(Scenes.scene_faded);
    }
}
