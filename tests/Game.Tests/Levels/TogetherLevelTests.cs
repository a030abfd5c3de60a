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
        Snooze(morning, Field<Component>(morning, "_alarm"));
        Eat(Field<FoodMinigame>(Reach<TogetherLevelPanelBreakfast>(), "_game"));
        var train = Reach<TogetherLevelPanelTrainMorning>();
        var texting = Field<TextingMinigame>(train, "_game");
        Until(train, () =>
        {
            Play(2.5f);
            Tap(Field<TextingMinigameEmojiButton[]>(texting, "_emojiButtons")[0]);
            Tap(Field<UISimpleButton>(texting, "_sendButton"));
        });
        var work = Reach<TogetherLevelPanelWork>();
        MatchNumbers(work, Field<WorkMinigame>(work, "_workGame"));
        var cooking = Reach<TogetherLevelPanelCooking>();
        Until(cooking, () => PlayerInput.Drag(Field<Component>(cooking, "_game").gameObject, new Vector2(40f, 40f)));
        var movie = Reach<TogetherLevelPanelMovie>();
        Until(movie, () => { Play(1.2f); Tap(Field<Component>(Field<ConversationMinigame>(movie, "_game"), "_button")); });
        var drawing = Reach<TogetherLevelPanelDrawing>();
        Paint(Field<Puzzles.Dream.DreamPuzzle>(drawing, "_puzzle"));
        TapWhenShown(Field<NavButton>(drawing, "_navButton"));
        var pad = Reach<TogetherLevelPanelSexytime>();
        Until(pad, () => PlayerInput.Drag(Field<Component>(pad, "_sexytimeGame").gameObject, new Vector2(0f, 300f)));
        Reach<TogetherLevelPanelSleepingNight>();
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        AssertHandedOn(Scenes.scene_together);
    }
}
