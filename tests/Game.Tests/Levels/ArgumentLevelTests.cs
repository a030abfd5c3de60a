/*
 * Plays the Argument chapter in three stages. Phase one's jigsaws are solved in turn once each is
 * active, and phase two's puzzles for her are solved as they become active until the phase reports
 * complete. Then the tram is scrolled to the flip puzzle, its manual flap is swiped, and the tram
 * is scrolled on to the outro before the end button must hand the chapter on.
 */
using Levels.Argument;
using Puzzles.Flip;
using Puzzles.Jigsaw;
using UnityEngine;
using Xunit;

public class ArgumentLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ArgumentWonWithJigsawsThenFlippedToAHugHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_argument);
        var level = Find<ArgumentLevel>();
        ScrollUntil(() => Field<bool>(Field<ArgumentLevelPanelPhaseOne>(level, "_phaseOne"), "_isStarted"));
        foreach (var puzzle in Field<JigsawPuzzle[]>(Field<ArgumentLevelPanelPhaseOne>(level, "_phaseOne"), "_puzzles"))
        {
            PlayUntil(() => puzzle.gameObject.activeInHierarchy);
            Play(1f);
            // Swipes 600 pixels right from (40, 60) at most five times, stopping as soon as the
            // main camera's x is 0.01 or less. The cap keeps a camera that never gets there from
            // looping forever.
            for (int i = 0; i < 5 && Camera.main.transform.position.x > 0.01f; i++) PlayerInput.Touch(new Vector2(40, 60), new Vector2(600, 0));
            Play(1f);
            SolveJigsaw(puzzle);
        }
        var two = Field<ArgumentLevelPanelPhaseTwo>(level, "_phaseTwo");
        while (!Field<bool>(two, "_isComplete"))
        {
            PlayUntil(() => Field<JigsawPuzzle>(two, "_activeHerPuzzle") != null || Field<bool>(two, "_isComplete"));
            var hers = Field<JigsawPuzzle>(two, "_activeHerPuzzle");
            Play(1f);
            // During the wait the puzzle may already be solved or the phase done, so only an open
            // puzzle is solved. Its stop test also lets the solve end as soon as the phase
            // completes.
            if (hers != null && !hers.IsSolved) SolveJigsaw(hers, () => hers.IsSolved || Field<bool>(two, "_isComplete"));
        }
        var flip = Field<FlipPuzzle>(level, "_flipPuzzle");
        var tram = Field<ContentScroller>(level, "_tramScroller");
        PlayUntil(() => tram.IsInputEnabled);
        ScrollUntil(() => !tram.IsInputEnabled);
        var flap = Field<FlipPuzzleFlap>(flip, "_manualSide");
        Play(2.5f);
        // The flap's world position is turned into a screen point, and a touch there is dragged
        // 400 pixels to the left.
        PlayerInput.Touch(Camera.main.WorldToScreenPoint(flap.transform.position), new Vector2(-400f, 0f));
        PlayUntil(() => tram.IsInputEnabled);
        // The scroll ends either when input is locked again or once the outro has started and the
        // scroller reports it is at its end.
        ScrollUntil(() => !tram.IsInputEnabled || Field<ContentNode>(level, "_outro").CurrentState == ContentNode.State.Started && Field<bool>(tram, "_isAtEnd"));
        TapWhenShown(Field<NavButton>(level, "_endLevelButton"));
        AssertHandedOn(Scenes.scene_argument);
    }
}
