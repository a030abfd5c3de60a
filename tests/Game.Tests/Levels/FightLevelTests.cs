/*
 * Plays Fight in three stages. Phase one's jigsaws are each scrolled to and solved. Phase two's
 * puzzles for her are solved as they become active until the phase completes. After both midtros,
 * each half of the compound puzzle is solved, and the end button must hand the chapter on.
 */
using Levels.Fight;
using Puzzles.Jigsaw;
using Xunit;

public class FightLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void FightWonWithJigsawsMidtrosPassedAndTheHalvesPutTogetherHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_fight);
        var level = Find<FightLevel>();
        var one = Field<FightLevelPanelPhaseOne>(level, "_phaseOne");
        var scroller = Field<ContentScroller>(level, "_scroller");
        foreach (var puzzle in Field<JigsawPuzzle[]>(one, "_puzzles"))
        {
            PlayUntil(() => scroller.IsInputEnabled);
            // Scrolling stops once the puzzle is active and the scroller has locked input.
            ScrollUntil(() => puzzle.gameObject.activeInHierarchy && !scroller.IsInputEnabled, true);
            Play(1.5f);
            SolveJigsaw(puzzle);
        }
        var two = Field<FightLevelPanelPhaseTwo>(level, "_phaseTwo");
        while (!Field<bool>(two, "_isComplete"))
        {
            PlayUntil(() => Field<JigsawPuzzle>(two, "_activeHerPuzzle") != null || Field<bool>(two, "_isComplete"));
            var hers = Field<JigsawPuzzle>(two, "_activeHerPuzzle");
            Play(1f);
            // During the wait the puzzle may already be solved or the phase done, so only an open
            // puzzle is solved, and the solve may end when the phase completes.
            if (hers != null && !hers.IsSolved) SolveJigsaw(hers, () => hers.IsSolved || Field<bool>(two, "_isComplete"));
        }
        foreach (var midtro in new[] { "_midtroFlorence", "_midtroKrish" })
        {
            TapWhenShown(Field<NavButton>(Field<ContentNode>(level, midtro).GetComponent<FightLevelPanelMidtro>(), "_nextButton"));
        }
        var compound = Field<FightLevelCompoundPuzzle>(level, "_jigsawPuzzle");
        PlayUntil(() => compound.ContentNode.CurrentState == ContentNode.State.Started);
        Play(2f);
        // The halves are held as AbstractPuzzle. The cast expects each to be a JigsawPuzzle and
        // throws InvalidCastException otherwise.
        foreach (var half in Field<AbstractPuzzle[]>(compound, "_puzzles")) SolveJigsaw((JigsawPuzzle)half);
        TapWhenShown(Field<NavButton>(level, "_endLevelButton"));
        AssertHandedOn(Scenes.scene_fight);
    }
}
