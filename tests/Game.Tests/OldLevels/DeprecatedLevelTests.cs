/*
 * Plays older levels from their scenes through the OldLevelTest base. Each test loads a level,
 * taps its buttons and puzzle parts, shakes where asked and plays time on. It then checks animator
 * flags, logs, tips, input states, camera position and whether the level completed. Letting Go
 * checks a walk stopped by a touch. Map and Map2 go through each polaroid or photo: its dot, a
 * shake, then a tap. Map3 checks the photo app's focus slider and that its end button stays
 * unpressable.
 */
using Levels.LettingGo;
using Levels.Map;
using Levels.Map2;
using Levels.Map3;
using Puzzles.Photo;
using Puzzles.PhotoApp;
using Puzzles.Polaroid;
using UnityEngine;
using Xunit;

public class DeprecatedLevelTests : OldLevelTest
{
    // Her footprints are dropped by the walk animation's events (clip data, not here): the spawner follows her walking.
    [Fact]
    public void LettingGo_FloWalksOnFromTheStartButtonStopsAtATouchAndTheEndButtonCompletesTheLevel()
    {
        var level = OldLevelScenes.Load<LettingGoLevel>(OldLevelScenes.LettingGo);
        var flo = Get<GameObject>(level, "_flo").GetComponent<Animator>();
        var end = Get<NavButton>(level, "_endButton");
        Play(0.5f);
        // A touch before the start button. The log below expects one stop only, so this touch is
        // not counted.
        PlayerInput.Touch(new Vector2(375f, 667f));
        Tap(Get<NavButton>(level, "_startButton"));
        Play(1.5f);
        // 1.5 seconds after the start, she is walking and the footprint spawner is moving.
        Assert.True(flo.GetBool("walking") && Get<LettingGoFootprintSpawner>(level, "_footprints").IsMoving);

        // This touch stops the walk.
        PlayerInput.Touch(new Vector2(375f, 667f));
        Play(0.1f);
        Assert.False(flo.GetBool("walking"));
        // Log collects what 22 seconds of play write.
        string log = Log(() => Play(22f));
        Assert.Contains("LETTING_GO_LEVEL {stopped_count: 1}", log);
        Assert.False(end.CanBePressed);
        Play(5f);
        // Five seconds later the camera is expected at y -2.
        Assert.Equal(-2f, LevelCamera.Instance.transform.position.y, 2);
        Tap(end);
        Assert.True(Completed(level));
        AssertNoExceptions();
    }

    [Fact]
    public void Map_TheStartButtonOpensTheMapAndEachPolaroidShakenFromItsDotCompletesTheLevel()
    {
        var level = OldLevelScenes.Load<MapLevel>(OldLevelScenes.Map);
        Play(1.1f);
        Tap(Get<NavButton>(level, "_startButton"));
        Play(2.5f);
        // The start button moves the content sequence on to its second node.
        Assert.Equal(1, Get<ContentSequence>(level, "_contentSequence").CurrentNode.Index);

        var hints = new System.Collections.Generic.List<string>();
        // For each polaroid: tap its dot, record the tip shown (null if none), shake, then tap the
        // polaroid, after which no tip remains.
        foreach (var polaroid in Object.FindObjectsOfType<PolaroidPuzzle>())
        {
            Tap(Get<PolaroidPuzzleDot>(polaroid, "_dot"));
            Play(1.6f);
            hints.Add(Find<LevelUITip>()?.Text);
            Assert.False(Completed(level));
            Shake(40);
            Tap(polaroid);
            Play(1.2f);
            Assert.Null(Find<LevelUITip>());
        }
        // Only the first polaroid shows the Shake tip. The list of two entries also means the
        // scene holds exactly two polaroids.
        Assert.Equal(new[] { "Shake", null }, hints);
        Play(2.1f);
        Assert.True(Completed(level));
        // The end button becomes pressable as well.
        Assert.True(Get<NavButton>(level, "_endLevelButton").CanBePressed);
        AssertNoExceptions();
    }

    [Fact]
    public void Map2_EachPhotoShakenFromItsDotAndPinnedBringsTheDatesAndTheEndButtonCompletesTheLevel()
    {
        var level = OldLevelScenes.Load<Map2Level>(OldLevelScenes.Map2);
        var photos = Get<PhotoPuzzle[]>(level, "_puzzles");
        var hint = Get<SpriteRenderer>(Get<Map2LevelShakeHint>(level, "_shakeHint"), "_sprite");
        Play(1.1f);
        Tap(Get<NavButton>(level, "_startButton"));
        Play(2.5f);
        Assert.Equal(1, Get<ContentSequence>(level, "_contentSequence").CurrentNode.Index);

        // For each photo: tap its dot and wait, shake, then tap the photo to pin it.
        foreach (var photo in photos)
        {
            Tap(photo.Dot);
            Play(4.1f);
            // While a photo is open, the two photos don't both take input.
            Assert.False(photos[0].InputEnabled && photos[1].InputEnabled);
            // The shake hint shows for the first photo only and is gone after the shake.
            Assert.Equal(photo == photos[0] ? 1f : 0f, hint.color.a);
            Shake(40);
            Play(1.1f);
            Assert.Equal(0f, hint.color.a);
            Tap(photo);
            Play(1f);
        }
        Play(6.5f);
        // After the last photo, the second fake date is shown.
        Assert.True(Get<RectTransform[]>(level, "_fakeDates")[1].gameObject.activeSelf);
        Tap(Get<NavButton>(level, "_endLevelButton"));
        Assert.True(Completed(level));
        AssertNoExceptions();
    }

    // The code never solves a photo app puzzle, and Map3Level wires neither its start nor its end button.
    [Fact]
    public void Map3_ThePhotoAppFocusesTheFirstFramesLayersItsPhotoPinsAndTheLevelNeverEnds()
    {
        var level = OldLevelScenes.Load<Map3Level>(OldLevelScenes.Map3);
        var photos = Get<PhotoAppPuzzle[]>(level, "_puzzles");
        var frame = Get<Map3LevelRendererFrameOne>(photos[0], "_renderer");
        var ui = Get<PhotoAppPuzzleUI>(frame, "_ui");
        Tap(photos[0].Dot);
        Play(1f);
        // Drags the focus slider's touchable by 60 pixels.
        PlayerInput.Drag(Get<Component>(Get<Component>(ui, "_slider"), "_touchable").gameObject, new Vector2(60f, 0f));
        float depth = Get<Transform>(frame, "_background").localPosition.z;
        // The drag leaves the background at a positive z and the foreground at its negative.
        Assert.True(depth > 0f);
        Assert.Equal(-depth, Get<Transform>(frame, "_foreground").localPosition.z);

        Tap(Get<UISimpleButton>(ui, "_button"));
        Play(1f);
        // The second photo takes no input until the first is tapped after its button.
        Assert.False(photos[1].InputEnabled);
        Tap(photos[0]);
        Play(1f);
        Assert.True(photos[1].InputEnabled);
        Play(5f);
        // Five more seconds on, the end button still can't be pressed.
        Assert.False(Get<NavButton>(level, "_endLevelButton").CanBePressed);
        AssertNoExceptions();
    }
}
