using Levels.Adulthood3;
using UnityEngine;
using Xunit;

public class Adulthood3LevelTests : LevelPlaythroughTest
{
    [Fact]
    public void HerDayPlayedFromTheAlarmsToNightHandsOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_adulthood3);
        TapWhenShown(Field<NavButton>(Reach<Adulthood3LevelTitlePanel>(), "_navButton"));
        var morning = Reach<Adulthood3LevelPanelSleepingMorning>();
        Snooze(morning, Field<Component>(morning, "_alarm"));
        Brush(Reach<Adulthood3LevelPanelBathroom>());
        var train = Reach<Adulthood3LevelPanelTrain>();
        LikeCards(train, Field<Levels.Minigames.Social.SocialMinigame>(train, "_game"));
        var work = Reach<Adulthood3LevelPanelWork>();
        MatchNumbers(work, Field<Levels.Minigames.Work.WorkMinigame>(work, "_workGame"));
        CallMum(Field<Levels.Minigames.PhoneAnswering.PhoneAnsweringMinigame>(Reach<Adulthood3LevelPanelPhone>(), "_phoneGame"), Find<Adulthood3LevelPanelMom>());
        Eat(Field<Levels.Minigames.Food.FoodMinigame>(Reach<Adulthood3LevelPanelBed>(), "_game"));
        Reach<Adulthood3LevelPanelSleepingNight>();
        TapWhenShown(Field<NavButton>(Find<Adulthood3Level>(), "_endButton"));
        AssertHandedOn(Scenes.scene_adulthood3);
    }
}
