/*
 * Plays Comfort after Memories has saved a butterfly. It checks that the level's butterfly
 * material holds a 512-pixel-wide texture, then taps through the intro buttons and solves the
 * jigsaw, after which the chapter must hand on.
 */
using Levels.Comfort;
using Puzzles.Jigsaw;
using UnityEngine;
using Xunit;

public class ComfortLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ShowsTheButterflyMemoriesSavedThroughTheIntroAndJigsawThenHandsOn()
    {
        MemoriesLevelTests.PlayThrough();
        EnterChapter(Scenes.scene_comfort);
        var level = Find<ComfortLevel>();
        Assert.Equal(512, Field<Material>(level, "_butterflyMaterial").mainTexture.width);

        foreach (var button in Field<NavButton[]>(level, "_introButtons")) TapWhenShown(button);
        var puzzle = Field<JigsawPuzzle>(level, "_puzzle");
        Reach(puzzle);
        Play(1f);
        SolveJigsaw(puzzle);
        AssertHandedOn(Scenes.scene_comfort);
    }
}
