/*
 * Tests the two ways the photo puzzle develops. Build sizes the photo at 500 by 600 on a canvas,
 * puts its dot below it, gives both an Image so raycasts hit them, and opens the puzzle. One test
 * shakes the phone with alternating acceleration. The other swipes the photo up and down through
 * SwipeThePhoto, and shows that swipes made before the dot is tapped count for nothing.
 */
using Puzzles.Photo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhotoPuzzleTests : PuzzleTest
{
    // The photo on its canvas, its dot below it, each touched on its image.
    private PhotoPuzzle Build()
    {
        var puzzle = AddOnCanvas<PhotoPuzzle>();
        var photo = Get<Touchable>(puzzle, "_touchable");
        ((RectTransform)photo.transform).sizeDelta = new Vector2(500f, 600f);
        photo.gameObject.AddComponent<Image>();
        puzzle.Dot.transform.localPosition = new Vector3(0f, -500f);
        puzzle.Dot.gameObject.AddComponent<Image>();
        Open(puzzle);
        return puzzle;
    }

    private static void SwipeThePhoto(PhotoPuzzle puzzle, int times)
    {
        var photo = Get<Touchable>(puzzle, "_touchable").gameObject;
        // Even-numbered drags go up 200 pixels and odd-numbered ones go down 200, so a call with
        // an even count ends with no net movement.
        for (int i = 0; i < times; i++) PlayerInput.Drag(photo, new Vector2(0f, i % 2 == 0 ? 200f : -200f));
        Play(0.1f);
    }

    [Fact]
    public void ShakingThePhoneDevelopsThePhotoAndATouchPinsIt()
    {
        var puzzle = Build();
        int dismissed = 0;
        puzzle.OnPhotoDismissedEvent += p => dismissed++;
        Tap(puzzle.Dot);
        Play(1f);
        for (int i = 0; i < 25; i++)
        {
            // The y acceleration flips between +2.5 and -2.5 on each of 25 single-frame steps,
            // with -1 on z throughout.
            EngineHost.SetAcceleration(new Vector3(0f, i % 2 == 0 ? 2.5f : -2.5f, -1f));
            EngineHost.Step(Program.FrameTime);
        }
        // Resting acceleration ends the shake before the puzzle gets 0.1 s to register completion.
        EngineHost.SetAcceleration(new Vector3(0f, 0f, -1f));
        Play(0.1f);
        Assert.Equal(1, Completions);

        Tap(puzzle);
        Play(1f);
        Assert.Equal(1, dismissed);
        Assert.False(puzzle.Dot.gameObject.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void SwipingThePhotoUpAndDownDevelopsItOnceItsDotIsTapped()
    {
        var puzzle = Build();
        // Thirty swipes made before the dot is tapped must not complete the puzzle.
        SwipeThePhoto(puzzle, 30);
        Assert.Equal(0, Completions);

        Tap(puzzle.Dot);
        Play(1f);
        SwipeThePhoto(puzzle, 10);
        Assert.Equal(0, Completions);
        // Ten swipes after the tap are not enough, and twenty more complete the puzzle.
        SwipeThePhoto(puzzle, 20);
        Assert.Equal(1, Completions);
    }
}
