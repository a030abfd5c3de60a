/*
 * Plays the chapter through, then checks what it leaves behind for the growing3 scene. After
 * ForgetSaves and a fresh load of that scene, the collage image must be Available and the
 * butterfly material must carry a 512-pixel-wide texture. PlayThrough is public and static, so it
 * can be called from outside this class. It walks the intro, each art collage, the midtro, each
 * math sum, the clock timeline and the outro, in that order.
 */
using Levels.Growing3;
using Levels.Memories;
using Levels.Minigames.AnalogClock;
using Puzzles.Art;
using Puzzles.Math;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MemoriesLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void CollagesSumsAndClockPlayedHandOnAndTheButterflySavedIsGrowing3s()
    {
        PlayThrough();

        ForgetSaves();
        LoadScene("scene_growing3");
        Assert.Equal(PlayerCollageImageData.State.Available, CollageData.Data.CollageImageState);
        Assert.Equal(512, Field<Material>(Find<Growing3Level>(), "_butterflyMaterial").mainTexture.width);
    }

    /// <summary>Plays the chapter from its row to the next, saving the butterfly collage on the way out.</summary>
    public static void PlayThrough()
    {
        EnterChapter(Scenes.scene_memories);
        var level = Find<MemoriesLevel>();
        ScrollUntil(() => Field<bool>(Field<ContentScroller>(level, "_introScroller"), "_isAtEnd"));
        TapWhenShown(Field<NavButton>(level, "_firstIntroButton"));
        TapWhenShown(Field<NavButton>(level, "_secondIntroButton"));
        foreach (var puzzle in Field<ArtPuzzle[]>(level, "_artPuzzles"))
        {
            // Each collage waits for its puzzle to start, plus one second, before the shared
            // ArtPuzzleTests helper places six pieces.
            PlayUntil(() => puzzle.Started);
            Play(1f);
            ArtPuzzleTests.PlaceSix(puzzle);
            TapWhenShown(Field<NavButton>(puzzle, "_nextButton"));
        }
        TapWhenShown(Field<NavButton>(Field<MemoriesLevelMidtro>(level, "_midtro"), "_nextButton"));
        foreach (var puzzle in Field<MathPuzzle[]>(level, "_mathPuzzles"))
        {
            PlayUntil(() => puzzle.Started);
            Play(2f);
            // The answer is read from the puzzle itself by MathPuzzleTests.Answer, so no sum is
            // written into this test.
            MathPuzzleTests.DragOntoTheAnswer(puzzle, MathPuzzleTests.Answer(puzzle));
        }
        TapWhenShown(Field<NavButton>(level, "_windowButton"));
        var timeline = Field<MemoriesLevelTimelineController>(level, "_clockTimeline");
        PlayUntil(() => Field<bool>(timeline, "_isShowing"));
        // A turn of 3 is expected to set the timeline's label to "Age 9".
        PlayerInput.Turn(Field<AnalogClockMinigame>(timeline, "_clock").gameObject, 3f);
        Assert.Equal("Age 9", Field<Text>(timeline, "_label").text);
        TapWhenShown(Field<NavButton>(timeline, "_nextButton"));
        var outro = Field<ContentScroller>(level, "_outroScroller");
        // ScrollUntil fails after ten swipes, so the outro is waited on until it takes input.
        // Otherwise swipes made before that could use the ten up.
        PlayUntil(() => outro.IsInputEnabled);
        ScrollUntil(() => Field<bool>(outro, "_isAtEnd"));
        TapWhenShown(Field<NavButton>(level, "_endLevelButton"));
        AssertHandedOn(Scenes.scene_memories);
        // Returns only once the next chapter's loading screen is gone, so a caller goes on from a
        // settled scene.
        PlayUntil(() => Find<LoadingScreen>() == null);
    }
}
