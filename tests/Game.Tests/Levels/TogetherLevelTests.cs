/*
 * Plays a whole day of the chapter panel by panel, from the sleeping morning to the sleeping
 * night, and checks the hand-on. Snooze, Eat, Repeat and Match come from DayLevelTest. Repeat is
 * passed a panel, a number and an action, which here are emoji and send taps, a shake, a
 * conversation tap and strokes.
 */
using System.Linq;
using Levels.Minigames.Conversation;
using Levels.Minigames.Texting;
using Levels.Together;
using UnityEngine;
using Xunit;

public class TogetherLevelTests : DayLevelTest
{
    [Fact]
    public void ADayTogetherHandsOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_together);
        var level = Find<TogetherLevel>();
        TapWhenShown(Field<NavButton>(level, "_startButton"));
        Snooze<TogetherLevelPanelSleepingMorning>();
        Eat<TogetherLevelPanelBreakfast>();
        var tram = Reach<TogetherLevelPanelTrainMorning>();
        var texting = Field<TextingMinigame>(tram, "_game");
        Repeat(tram, 2.5f, () =>
        {
            Tap(Field<TextingMinigameEmojiButton[]>(texting, "_emojiButtons")[0]);
            Tap(Field<UISimpleButton>(texting, "_sendButton"));
        });
        Match<TogetherLevelPanelWork>();
        var cooking = Reach<TogetherLevelPanelCooking>();
        // Ten moves alternating +60 and -60 along x (60, -60, 60, and so on), a side-to-side
        // shake.
        var shake = Enumerable.Range(0, 10).Select(i => new Vector2(i % 2 == 0 ? 60f : -60f, 0f)).ToArray();
        Repeat(cooking, 1f, () => PlayerInput.Drag(Field<Component>(cooking, "_game").gameObject, shake));
        var movie = Reach<TogetherLevelPanelMovie>();
        Repeat(movie, 1.2f, () => Tap(Field<UISimpleButton>(Field<ConversationMinigame>(movie, "_game"), "_button")));
        var drawing = Reach<TogetherLevelPanelDrawing>();
        // Paint waits for the drawing puzzle to start before it strokes.
        Paint(Field<Puzzles.Dream.DreamPuzzle>(drawing, "_puzzle"));
        TapWhenShown(Field<NavButton>(drawing, "_navButton"));
        var bed = Reach<TogetherLevelPanelSexytime>();
        // Eight strokes alternating between (100, -250) and (-100, 250), so each pair goes down
        // and back up along one diagonal.
        var strokes = Enumerable.Range(0, 8).Select(i => i % 2 == 0 ? new Vector2(100f, -250f) : new Vector2(-100f, 250f)).ToArray();
        Repeat(bed, 0f, () => PlayerInput.Drag(Field<Component>(bed, "_sexytimeGame").gameObject, strokes));
        // The sky darkens to the night's.
        Assert.Equal(Reach<TogetherLevelPanelSleepingNight>().BackgroundColor.value, Camera.main.backgroundColor);
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        AssertHandedOn(Scenes.scene_together);
    }
}
