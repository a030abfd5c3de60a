using System.Collections.Generic;
using System.Linq;
using Levels.Minigames.Conversation;
using Levels.Minigames.Food;
using Levels.Minigames.Texting;
using Levels.Minigames.Work;
using Levels.Together;
using UnityEngine;
using Xunit;

public class TogetherLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ADayTogetherPlayedFromAlarmToNightHandsOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_together);
        var level = Find<TogetherLevel>();
        TapWhenShown(Field<NavButton>(level, "_startButton"));

        var morning = Reach<TogetherLevelPanelSleepingMorning>();
        var alarm = Field<TogetherLevelGameAlarm>(morning, "_alarm");
        for (int i = 0; i < 10 && morning.ContentNodeState != ContentNode.State.Complete; i++)
        {
            Play(1.2f);
            Tap(alarm);
        }

        var breakfast = Field<FoodMinigame>(Reach<TogetherLevelPanelBreakfast>(), "_game");
        Play(1.2f);
        foreach (var food in breakfast.GetComponentsInChildren<FoodMinigameItem>())
        {
            for (int i = 0; i < 10 && !food.IsComplete; i++)
            {
                Tap(food);
                Play(0.3f);
            }
        }

        var texting = Field<TextingMinigame>(Reach<TogetherLevelPanelTrainMorning>(), "_game");
        Play(2.2f);
        for (int i = 0; i < 3; i++)
        {
            Tap(Field<TextingMinigameEmojiButton[]>(texting, "_emojiButtons")[0]);
            Tap(Field<UISimpleButton>(texting, "_sendButton"));
            Play(2.5f);
        }

        var work = Reach<TogetherLevelPanelWork>();
        var cells = Field<List<WorkMinigameCell>>(Field<WorkMinigame>(work, "_workGame"), "_cells");
        for (int i = 0; i < 8 && work.ContentNodeState != ContentNode.State.Complete; i++)
        {
            Play(0.5f);
            var pair = cells.Where(c => !c.IsSolved).GroupBy(c => c.Value).FirstOrDefault(g => g.Count() > 1)?.Take(2).ToArray();
            if (pair == null) continue;
            Tap(pair[0]);
            Tap(pair[1]);
        }

        var cooking = Reach<TogetherLevelPanelCooking>();
        for (int i = 0; i < 100 && cooking.ContentNodeState != ContentNode.State.Complete; i++) PlayerInput.Drag(Field<Component>(cooking, "_game").gameObject, new Vector2(40f, 40f));

        var movie = Reach<TogetherLevelPanelMovie>();
        var talk = Field<Component>(Field<ConversationMinigame>(movie, "_game"), "_button").gameObject;
        for (int i = 0; i < 6 && movie.ContentNodeState != ContentNode.State.Complete; i++)
        {
            Play(1.2f);
            PlayerInput.Tap(talk);
        }

        var drawing = Reach<TogetherLevelPanelDrawing>();
        Paint(Field<Puzzles.Dream.DreamPuzzle>(drawing, "_puzzle"));
        TapWhenShown(Field<NavButton>(drawing, "_navButton"));

        var pad = Reach<TogetherLevelPanelSexytime>();
        for (int i = 0; i < 60 && pad.ContentNodeState != ContentNode.State.Complete; i++) PlayerInput.Drag(Field<Component>(pad, "_sexytimeGame").gameObject, new Vector2(0f, 300f));

        Reach<TogetherLevelPanelSleepingNight>();
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        AssertHandedOn(Scenes.scene_together);
    }
}
