/*
 * Plays the chapter from the title through the push alarm, the paint pull, the clock, the strip
 * and the window's dial puzzle, and checks the hand-on.
 */
using Levels.Minigames.AnalogClock;
using Levels.Minigames.Push;
using Levels.WakeUp;
using Puzzles.Dial;
using UnityEngine;
using Xunit;

public class WakeUpLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void WokenUpPulledClockTurnedStripScrolledAndWindowFocusedHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_wakeup);
        TapWhenShown(Field<NavButton>(Find<WakeUpLevelPanelTitle>(), "_button"));

        var push = Reach<WakeUpLevelPanelPush>();
        var alarm = Field<PushMinigame>(push, "_minigame");
        // At most 40 taps, stopping as soon as the minigame's _isSolved field reads true.
        for (int i = 0; i < 40 && !Field<bool>(alarm, "_isSolved"); i++) Tap(Field<UISimpleButton>(alarm, "_button"));
        TapWhenShown(Field<NavButton>(push, "_button"));

        var pull = Field<WakeUpLevelPanelPullPaintObject>(Reach<WakeUpLevelPanelPull>(), "_paint");
        // A drag of 300 along x over 30 steps. No wait follows, because the next Reach waits for
        // the clock panel to start.
        PlayerInput.Drag(Field<Touchable>(pull, "_touchable").gameObject, new Vector2(300, 0), 30);

        var clock = Reach<WakeUpLevelPanelClock>();
        PlayerInput.Turn(Field<AnalogClockMinigame>(clock, "_clock").gameObject, 2.2f);
        TapWhenShown(Field<NavButton>(clock, "_nextButton"));

        var strip = Reach<WakeUpLevelPanelStrip>();
        ScrollUntil(() => Field<bool>(Field<ContentScroller>(strip, "_scroller"), "_isAtEnd"));
        TapWhenShown(Field<NavButton>(strip, "_button"));

        var window = Reach<WakeUpLevelPanelWindow>();
        // Swipes go on until the dial puzzle has started and the scroller is at its end. Both must
        // hold within ten swipes, and SolveDials then waits for its dials.
        ScrollUntil(() => Field<DialPuzzle>(window, "_puzzle").Started && Field<bool>(Field<ContentScroller>(window, "_scroller"), "_isAtEnd"));
        SolveDials(Field<DialPuzzle>(window, "_puzzle"));
        TapWhenShown(Field<NavButton>(Find<WakeUpLevel>(), "_endLevelButton"));
        AssertHandedOn(Scenes.scene_wakeup);
    }
}
