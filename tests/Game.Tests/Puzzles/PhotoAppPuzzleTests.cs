using Puzzles.PhotoApp;
using UnityEngine;
using Xunit;

public class PhotoAppPuzzleTests : PuzzleSceneTest
{
    // The code never solves it: the dot opens the photo app (a drag pans it), its shutter takes the photo, a touch pins it.
    [Fact]
    public void TheDotFramesThePhotoAppItsShutterTakesThePhotoAndATouchPinsIt()
    {
        var puzzle = BuildOnCanvas<PhotoAppPuzzle>(p =>
            Get<CameraRegionComponent>(Get<AbstractPhotoAppPuzzleRenderer>(p, "_renderer"), "_cameraRegion").transform.position = new Vector3(5f, 0f));
        var renderer = Get<AbstractPhotoAppPuzzleRenderer>(puzzle, "_renderer");
        var polaroid = Get<PhotoAppPuzzlePolaroid>(puzzle, "_polaroid");
        int expanded = 0, dismissed = 0;
        puzzle.OnPhotoExpandedEvent += p => expanded++;
        puzzle.OnPhotoDismissedEvent += p => dismissed++;
        Tap(puzzle.Dot);
        Play(1f);
        Assert.Equal(new Vector3(5f, 0f), LevelCamera.Instance.transform.position);
        PlayerInput.Drag(puzzle.gameObject, new Vector2(120f, 0f));
        Assert.True(Get<Vector2>(renderer, "_position").x > 0f);

        Tap(Get<UISimpleButton>(Get<PhotoAppPuzzleUI>(renderer, "_ui"), "_button"));
        Play(1f);
        Assert.Equal(1, expanded);
        Assert.True(polaroid.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, LevelCamera.Instance.transform.position);

        Tap(puzzle);
        Play(1f);
        Assert.Equal(1, dismissed);
        Assert.False(puzzle.Dot.gameObject.activeSelf);
        Tap(Get<Touchable>(puzzle, "_touchable"));
        Play(1f);
        Assert.Equal(2, expanded);
        Assert.Equal(0, Completions);
        AssertNoExceptions();
    }
}
