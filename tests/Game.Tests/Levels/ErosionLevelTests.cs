/*
 * Plays Erosion through its intro, desk, them and Krish panels. The desk clock and their clock are
 * turned, Krish's dream is painted, and each panel's next button is tapped. The last tap must hand
 * the chapter on.
 */
using Levels.Erosion;
using Levels.Minigames.AnalogClock;
using UnityEngine;
using Xunit;

public class ErosionLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ClocksTurnedAndKrishPaintedHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_erosion);
        TapWhenShown(Field<NavButton>(Find<ErosionLevelIntroPanel>(), "_nextButton"));
        var desk = Reach<ErosionLevelDeskPanel>();
        PlayerInput.Turn(Field<AnalogClockMinigame>(desk, "_clock").gameObject, 12f);
        TapWhenShown(Field<NavButton>(desk, "_nextButton"));
        var them = Reach<ErosionLevelThemPanel>();
        PlayerInput.Turn(Field<AnalogClockMinigame>(them, "_clock").gameObject, 8f);
        TapWhenShown(Field<NavButton>(them, "_nextButton"));
        var krish = Reach<ErosionLevelKrishPanel>();
        Paint(Field<Puzzles.Dream.DreamPuzzle>(krish, "_puzzle"));
        TapWhenShown(Field<NavButton>(krish, "_nextButton"));
        AssertHandedOn(Scenes.scene_erosion);
    }
}
