/*
 * Plays the Adulthood3 chapter as one day, with each panel's minigame done through the
 * DayLevelTest moves in the order the day reaches it. After mum's call, it checks that the
 * camera's background and the level's flip clock both match the night panel. Then it taps the end
 * button and expects the chapter to hand on.
 */
using Levels.Adulthood3;
using Systems.FlipClock;
using UnityEngine;
using Xunit;

public class Adulthood3LevelTests : DayLevelTest
{
    [Fact]
    public void ADayAloneCountedOnTheClockHandsOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_adulthood3);
        TapWhenShown(Field<NavButton>(Reach<Adulthood3LevelTitlePanel>(), "_navButton"));
        Snooze<Adulthood3LevelPanelSleepingMorning>();
        Brush<Adulthood3LevelPanelBathroom>();
        Scroll<Adulthood3LevelPanelTrain>();
        Match<Adulthood3LevelPanelWork>();
        Eat<Adulthood3LevelPanelBed>();
        CallMum<Adulthood3LevelPanelPhone, Adulthood3LevelPanelMom>();
        // The sky darkens to the night's, and the flip clock counts on to the night's time.
        var night = Reach<Adulthood3LevelPanelSleepingNight>();
        Assert.Equal(night.BackgroundColor.value, Camera.main.backgroundColor);
        var time = night.ClockTime.value;
        // ClockTime carries the hour in x and the minute in y. Both are cut to int and turned into
        // total minutes, the same unit TotalMinutes uses, so 22.0 and 30.0 compare as 1350.
        Assert.Equal(FlipClock.HourAndMinuteToTotalMinutes((int)time.x, (int)time.y), Field<FlipClock>(Find<Adulthood3Level>(), "_flipClock").TotalMinutes);
        TapWhenShown(Field<NavButton>(Find<Adulthood3Level>(), "_endButton"));
        AssertHandedOn(Scenes.scene_adulthood3);
    }
}
