using Levels.ImageSlicerTest;
using Puzzles.PhotoApp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhotoAppPuzzleTests : PuzzleTest
{
    // The code never solves it: the dot opens the photo app (a drag pans it), its shutter takes the photo, a touch pins it.
    // The photo (touched on its image) with its dot below it; the photo app five units to the right, framed by a
    // region of its own, its shutter button (its image) below the view; a level, whose UI's fader the shutter fades.
    [Fact]
    public void TheDotFramesThePhotoAppItsShutterTakesThePhotoAndATouchPinsIt()
    {
        Add<ImageSlicerTestLevel>("Level");
        var puzzle = AddOnCanvas<PhotoAppPuzzle>();
        var photo = Get<Touchable>(puzzle, "_touchable");
        ((RectTransform)photo.transform).sizeDelta = new Vector2(500f, 600f);
        photo.gameObject.AddComponent<Image>();
        // 500 pixels down is half a unit, below the photo's bottom edge at -300.
        puzzle.Dot.transform.localPosition = new Vector3(0f, -500f);
        puzzle.Dot.gameObject.AddComponent<Image>();
        var renderer = Get<AbstractPhotoAppPuzzleRenderer>(puzzle, "_renderer");
        // 5000 pixels are five units, so framing the app moves the camera to (5, 0).
        renderer.transform.localPosition = new Vector3(5000f, 0f);
        PuzzleScenes.Point(renderer, "_cameraRegion", SceneFile.Add(renderer, "cameraRegion", typeof(CameraRegionComponent)).GetComponent<CameraRegionComponent>());
        var shutter = Get<UISimpleButton>(Get<PhotoAppPuzzleUI>(renderer, "_ui"), "_button");
        shutter.transform.localPosition = new Vector3(0f, -500f);
        shutter.gameObject.AddComponent<Image>();
        Open(puzzle);
        var polaroid = Get<PhotoAppPuzzlePolaroid>(puzzle, "_polaroid");
        int expanded = 0, dismissed = 0;
        puzzle.OnPhotoExpandedEvent += p => expanded++;
        puzzle.OnPhotoDismissedEvent += p => dismissed++;
        Tap(puzzle.Dot);
        Play(1f);
        Assert.Equal(new Vector3(5f, 0f), LevelCamera.Instance.transform.position);
        // A 120-pixel drag to the right pans the view to a positive x.
        PlayerInput.Touch(new Vector2(375f, 667f), new Vector2(120f, 0f));
        Assert.True(Get<Vector2>(renderer, "_position").x > 0f);

        Tap(shutter);
        Play(1f);
        Assert.Equal(1, expanded);
        Assert.True(polaroid.gameObject.activeSelf);
        // Taking the photo sends the camera back to the origin.
        Assert.Equal(Vector3.zero, LevelCamera.Instance.transform.position);

        // A touch on the puzzle dismisses the expanded photo and hides its dot.
        Tap(puzzle);
        Play(1f);
        Assert.Equal(1, dismissed);
        Assert.False(puzzle.Dot.gameObject.activeSelf);
        // The photo expands again when touched, a second time, and still nothing completes.
        Tap(Get<Touchable>(puzzle, "_touchable"));
        Play(1f);
        Assert.Equal(2, expanded);
        Assert.Equal(0, Completions);
        AssertNoExceptions();
    }
}
