using System.Collections.Generic;
using System.Linq;
using Levels.Faded;
using Levels.Minigames.Food;
using Levels.Minigames.MomTalking;
using Levels.Minigames.PhoneAnswering;
using Levels.Minigames.Social;
using Levels.Minigames.Work;
using UnityEngine;
using Xunit;

public class FadedLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void AFadedDayPlayedFromTheYearCardToNightHandsOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_faded);
        var level = Find<FadedLevel>();
        Reach<FadedLevelYearPanel>();
        PlayerInput.Touch(new Vector2(375, 60));
        TapWhenShown(Field<NavButton>(Reach<FadedLevelTitlePanel>(), "_navButton"));

        var morning = Reach<FadedLevelPanelSleepingMorning>();
        for (int i = 0; i < 10 && morning.ContentNodeState != ContentNode.State.Complete; i++)
        {
            Play(1.2f);
            Tap(Field<FadedLevelGameAlarm>(morning, "_alarm"));
        }

        var bathroom = Reach<FadedLevelPanelBathroom>();
        for (int i = 0; i < 30 && bathroom.ContentNodeState != ContentNode.State.Complete; i++)
        {
            PlayerInput.Drag(Field<Component>(bathroom, "_game").gameObject, new Vector2(240f, 0f), new Vector2(-240f, 0f));
        }

        var work = Reach<FadedLevelPanelWork>();
        var cells = Field<List<WorkMinigameCell>>(Field<WorkMinigame>(work, "_workGame"), "_cells");
        for (int i = 0; i < 8 && work.ContentNodeState != ContentNode.State.Complete; i++)
        {
            Play(0.5f);
            var pair = cells.Where(c => !c.IsSolved).GroupBy(c => c.Value).FirstOrDefault(g => g.Count() > 1)?.Take(2).ToArray();
            if (pair == null) continue;
            Tap(pair[0]);
            Tap(pair[1]);
        }

        var phone = Field<PhoneAnsweringMinigame>(Reach<FadedLevelPanelPhone>(), "_phoneGame");
        Play(1f);
        Tap(Field<UISimpleButton>(phone, "_answerButton"));

        var mom = Reach<FadedLevelPanelMom>();
        for (int i = 0; i < 6 && mom.ContentNodeState != ContentNode.State.Complete; i++)
        {
            Play(1.5f);
            Tap(Field<MomTalkingMinigameChoice[]>(Field<MomTalkingMinigame>(mom, "_game"), "_choices")[0]);
        }

        var social = Field<SocialMinigame>(Reach<FadedLevelPanelTrainNight>(), "_game");
        for (int i = 0; i < 6; i++)
        {
            Play(1f);
            Tap(Field<SocialMinigameCardButton>(Field<SocialMinigameCard>(social, "_currentCard"), "_buttonHeart"));
        }

        var dinner = Field<FoodMinigame>(Reach<FadedLevelPanelDinner>(), "_game");
        Play(1.2f);
        foreach (var food in dinner.GetComponentsInChildren<FoodMinigameItem>())
        {
            for (int i = 0; i < 10 && !food.IsComplete; i++)
            {
                Tap(food);
                Play(0.3f);
            }
        }

        Reach<FadedLevelPanelSleepingNight>();
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        AssertHandedOn(Scenes.scene_faded);
    }
}
