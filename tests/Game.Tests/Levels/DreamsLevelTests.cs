/*
 * Plays Dreams in the order the level runs its panels: the title, the first Krish dream, the final
 * Krish dream, the tram, the midtro strip, the first Florence dream and the outro strip. The end
 * button must then hand the chapter on. Reveal paints a dream and taps the button of the panel
 * that holds it. The scroll panels are each waited on until their node starts and then scrolled
 * until their scroller reports the end.
 */
using Game.Levels.Dreams;
using Levels.Dreams;
using Puzzles.Dream;
using UnityEngine;
using Xunit;

public class DreamsLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void DreamsPaintedTramRiddenAndStripsScrolledHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_dreams);
        var level = Find<DreamsLevel>();
        TapWhenShown(Field<NavButton>(Find<DreamsLevelTitlePanel>(), "_button"));
        Reveal(Field<DreamPuzzle>(level, "_firstKrishPuzzle"));
        var final = Field<ContentNode>(level, "_finalKrishPuzzlePanel").GetComponent<DreamsLevelScrollPuzzlePanel>();
        PlayUntil(() => final.GetComponent<ContentNode>().CurrentState == ContentNode.State.Started);
        // The final Krish dream is only painted after its panel's node has started and scrolling
        // has brought the puzzle to Started.
        ScrollUntil(() => Field<DreamPuzzle>(level, "_finalKrishPuzzle").Started);
        Reveal(Field<DreamPuzzle>(level, "_finalKrishPuzzle"));
        TapWhenShown(Field<NavButton>(Reach<DreamsLevelTramPanel>(), "_button"));
        var strip = Field<ContentNode>(level, "_midtroStrip").GetComponent<DreamsLevelScrollPanel>();
        PlayUntil(() => strip.GetComponent<ContentNode>().CurrentState == ContentNode.State.Started);
        ScrollUntil(() => Field<bool>(Field<ContentScroller>(strip, "_scroller"), "_isAtEnd"));
        TapWhenShown(Field<NavButton>(strip, "_button"));
        Reveal(Field<DreamPuzzle>(level, "_firstFlorencePuzzle"));
        PlayUntil(() => Field<ContentNode>(level, "_outro").CurrentState == ContentNode.State.Started);
        ScrollUntil(() => Field<bool>(Field<ContentScroller>(Field<ContentNode>(level, "_outro").GetComponent<DreamsLevelScrollPanel>(), "_scroller"), "_isAtEnd"));
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        AssertHandedOn(Scenes.scene_dreams);
    }

    // The player paints over the dream once it has started, then taps its panel's button.
    private static void Reveal(DreamPuzzle puzzle)
    {
        Paint(puzzle);
        // The button is read from the dream's direct parent, so each dream must sit right under an
        // AbstractDreamsLevelPanel, or GetComponent returns nothing.
        TapWhenShown(Field<NavButton>(puzzle.transform.parent.GetComponent<AbstractDreamsLevelPanel>(), "_button"));
    }
}
