/*
 * Plays Growing3. After the start button, the intro's UI button is tapped once the intro node
 * starts. Each jigsaw is solved 4.5 seconds after it becomes active. Finally the strip is scrolled
 * to at least 0.99 of its length, and the end button must hand the chapter on.
 */
using Levels.Growing3;
using Puzzles.Jigsaw;
using UnityEngine.UI;
using Xunit;

public class Growing3LevelTests : LevelPlaythroughTest
{
    [Fact]
    public void StartedIntroTappedAndJigsawsSolvedInTurnHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_growing3);
        var level = Find<Growing3Level>();
        TapWhenShown(Field<NavButton>(level, "_startButton"));
        var intro = Field<UnityEngine.Transform>(level, "_intro");
        PlayUntil(() => intro.GetComponent<ContentNode>().CurrentState == ContentNode.State.Started);
        // The button is found among the intro's children, so the intro must hold a UI Button, or
        // nothing is tapped.
        Tap(intro.GetComponentInChildren<Button>());
        foreach (var puzzle in Field<JigsawPuzzle[]>(level, "_puzzles"))
        {
            PlayUntil(() => puzzle.gameObject.activeInHierarchy);
            Play(4.5f);
            SolveJigsaw(puzzle);
        }
        var end = Field<NavButton>(level, "_endButton");
        PlayUntil(() => end.CanBePressed);
        ScrollUntil(() => Find<StripScroller>().NormalizedScrollValue >= 0.99f);
        TapWhenShown(end);
        AssertHandedOn(Scenes.scene_growing3);
    }
}
