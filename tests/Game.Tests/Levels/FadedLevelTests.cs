using Levels.Faded;
using UnityEngine;
using Xunit;

public class FadedLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void AFadedDayPlayedFromTheYearCardToNightHandsOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_faded);
        Reach<FadedLevelYearPanel>();
        PlayerInput.Touch(new Vector2(375, 60));
        TapWhenShown(Field<NavButton>(Reach<FadedLevelTitlePanel>(), "_navButton"));
        var morning = Reach<FadedLevelPanelSleepingMorning>();
        Snooze(morning, Field<Component>(morning, "_alarm"));
        Brush(Reach<FadedLevelPanelBathroom>());
        var work = Reach<FadedLevelPanelWork>();
        MatchNumbers(work, Field<Levels.Minigames.Work.WorkMinigame>(work, "_workGame"));
        CallMum(Field<Levels.Minigames.PhoneAnswering.PhoneAnsweringMinigame>(Reach<FadedLevelPanelPhone>(), "_phoneGame"), Find<FadedLevelPanelMom>());
        var train = Reach<FadedLevelPanelTrainNight>();
        LikeCards(train, Field<Levels.Minigames.Social.SocialMinigame>(train, "_game"));
        Eat(Field<Levels.Minigames.Food.FoodMinigame>(Reach<FadedLevelPanelDinner>(), "_game"));
        Reach<FadedLevelPanelSleepingNight>();
        TapWhenShown(Field<NavButton>(Find<FadedLevel>(), "_endButton"));
        AssertHandedOn(Scenes.scene_faded);
    }
}
