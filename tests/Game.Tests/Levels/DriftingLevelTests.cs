/*
 * Plays Drifting. After the start button and the puzzle's node starting, twenty seconds pass. By
 * then each jigsaw piece must lie off the screen's left or right edge, and each is dragged 200
 * pixels back in from that side. The level must then complete and hand the chapter on.
 */
using Levels.Drifting;
using Puzzles.Jigsaw;
using UnityEngine;
using Xunit;

public class DriftingLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void DriftingPiecesLeftAtTheScreensEdgeGatheredHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_drifting);
        var level = Find<DriftingLevel>();
        TapWhenShown(Field<NavButton>(level, "_startButton"));
        var puzzle = Field<JigsawPuzzle>(level, "_puzzle");
        PlayUntil(() => puzzle.ContentNode.CurrentState == ContentNode.State.Started);
        Play(20f);
        foreach (var piece in puzzle.Pieces)
        {
            float x = SceneObjects.ScreenPosition(piece.gameObject).x;
            Assert.True(x < 0f || x > Screen.width, "drifted to the screen's edge");
            // A piece left of x 0 is dragged right, and one past the screen's width is dragged
            // left.
            PlayerInput.Drag(piece.gameObject, new Vector2(x < 0f ? 200f : -200f, 0f));
        }
        PlayUntil(() => level.IsComplete);
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        AssertHandedOn(Scenes.scene_drifting);
    }
}
