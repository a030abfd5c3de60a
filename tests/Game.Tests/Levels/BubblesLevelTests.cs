using Levels.Bubbles;
using Puzzles.Jigsaw;
using UnityEngine;
using Xunit;

public class BubblesLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ChatsScrolledToAndTheirJigsawsAndTheKissSolvedHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_bubbles);
        var level = Find<BubblesLevel>();
        var scroller = Field<ContentScroller>(level, "_contentScroller");
        PlayerInput.Touch(new Vector2(375, 60));
        foreach (var frame in new[] { "_firstFrame", "_secondFrame", "_thirdFrame" })
        {
            PlayUntil(() => scroller.IsInputEnabled);
            ScrollUntil(() => !scroller.IsInputEnabled);
            foreach (var puzzle in Field<JigsawPuzzle[]>(Field<BubblesLevelBubbleGroup>(Field<BubblesLevelFrameGroup>(level, frame), "_bubbleGroup"), "_puzzles"))
            {
                PlayUntil(() => puzzle.Started);
                SolveJigsaw(puzzle);
            }
        }
        var kiss = Field<JigsawPuzzle>(level, "_finalPuzzle");
        PlayUntil(() => Field<ContentNode>(level, "_outroNode").CurrentState == ContentNode.State.Started);
        SolveJigsaw(kiss);
        TapWhenShown(Field<NavButton>(level, "_nextLevelButton"));
        AssertHandedOn(Scenes.scene_bubbles);
    }
}
