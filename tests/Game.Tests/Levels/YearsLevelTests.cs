/*
 * Turns the clock, then drags the slider through the years. Along the way it checks which panel
 * sits at x = 0 and that the end button only becomes pressable afterwards.
 */
using Levels.Minigames.AnalogClock;
using Levels.Years;
using UnityEngine;
using Xunit;

public class YearsLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ClockTurnedAndSliderHeldThroughTheYearsHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_years);
        var level = Find<YearsLevel>();
        var panels = Field<AbstractYearsLevelFadeBehaviour[]>(level, "_panels");
        var clock = Field<AnalogClockMinigame>(level, "_clockMinigame");
        PlayerInput.Turn(clock.gameObject, 1f);
        // After a turn of 1, panel 1 must lie within 0.3 of x = 0 while the end button is still
        // not pressable.
        Assert.InRange(panels[1].transform.position.x, -0.3f, 0.3f);
        var end = Field<NavButton>(level, "_nextLevelButton");
        Assert.False(end.CanBePressed);
        PlayerInput.Drag(Field<Touchable>(Field<SliderMinigame>(level, "_slider"), "_handleInput").gameObject, new Vector2(200f, 0f), 240);
        // The slider is done once the clock leaves the hierarchy, and panel 3 must then sit
        // exactly at x = 0.
        PlayUntil(() => !clock.gameObject.activeInHierarchy);
        Assert.Equal(0f, panels[3].transform.position.x);
        TapWhenShown(end);
        AssertHandedOn(Scenes.scene_years);
    }
}
