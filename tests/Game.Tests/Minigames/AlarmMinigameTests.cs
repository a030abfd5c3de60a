/*
 * Runs three level alarms through one shared check: shown, each shakes at least twice in 1.2
 * seconds, a tap snoozes it exactly once, the shaking stops and it ends low on the screen; two of
 * them then show their second panel.
 */
using System;
using Levels.Adulthood3;
using Levels.Faded;
using Levels.Together;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AlarmMinigameTests : GameTest
{
    // The alarm's face, its image, is what a finger taps.
    private static void Face(Component alarm)
    {
        alarm.gameObject.AddComponent<Image>();
    }

    // Shown, the alarm shakes (each shake a beep) until tapped: the tap snoozes it and it slides away.
    private static void RingAndSnooze(Component alarm, Action show, Action<Action> onShake, Action<Action> onSnooze)
    {
        int shakes = 0, snoozes = 0;
        onShake(() => shakes++);
        onSnooze(() => snoozes++);
        show();
        Play(1.2f);
        Assert.True(shakes >= 2);

        Tap(alarm);
        Play(1f);
        // Shakes are counted one second after the tap and again a second later, so any shake in
        // between fails the equality below.
        int snoozedShakes = shakes;
        Play(1f);

        Assert.Equal(1, snoozes);
        Assert.Equal(snoozedShakes, shakes);
        Assert.True(((RectTransform)alarm.transform).anchoredPosition.y < -850f);
        AssertNoExceptions();
    }

    [Fact]
    public void FadedAlarmRingsUntilSnoozed()
    {
        var alarm = MinigameScene.Build<FadedLevelGameAlarm>(Face);
        // Each alarm's Show and its two events are passed in as delegates, so one check serves all
        // three types.
        RingAndSnooze(alarm, alarm.Show, a => alarm.OnShakeEvent += a, a => alarm.OnInteractionEvent += a);
    }

    [Fact]
    public void TogetherAlarmRingsUntilSnoozedThenShowsTheNextAlarm()
    {
        var alarm = MinigameScene.Build<TogetherLevelGameAlarm>(Face);
        var panels = MinigameScene.Part<GameObject[]>(alarm, "_alarmPanels");
        RingAndSnooze(alarm, alarm.Show, a => alarm.OnShakeEvent += a, a => alarm.OnInteractionEvent += a);

        // Showing again after the snooze moves on to the second panel in _alarmPanels.
        alarm.Show();

        Assert.True(!panels[0].activeSelf && panels[1].activeSelf);
    }

    [Fact]
    public void Adulthood3AlarmRingsUntilSnoozedThenShowsTheNextAlarm()
    {
        var alarm = MinigameScene.Build<Adulthood3LevelGameAlarm>(Face);
        var panels = MinigameScene.Part<GameObject[]>(alarm, "_alarmPanels");
        RingAndSnooze(alarm, alarm.Show, a => alarm.OnShakeEvent += a, a => alarm.OnInteractionEvent += a);

        alarm.Show();

        Assert.True(!panels[0].activeSelf && panels[1].activeSelf);
    }
}
