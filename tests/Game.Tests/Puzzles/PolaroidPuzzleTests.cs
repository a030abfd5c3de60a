/*
 * Tests the polaroid puzzle's two ways of developing the photo. Build copies the puzzle's
 * dimensions into its image, gives the dot and the photo colliders, and opens the scene. It then
 * checks that two idle seconds leave the photo undeveloped and taps the dot. Developed reads
 * progress from the image material's _FadeValue. One test shakes with alternating x acceleration
 * and the other drags the photo up and down; each needs a second round before the puzzle
 * completes.
 */
using Puzzles.Polaroid;
using UnityEngine;
using Xunit;

public class PolaroidPuzzleTests : PuzzleTest
{
    // The puzzle waits, switched off, for its dot below the photo; the photo shows in the puzzle's expanded
    // dimensions. Each is touched on its art: the dot a tenth of a unit square, the photo half a unit wide.
    private PolaroidPuzzle Build()
    {
        var puzzle = Add<PolaroidPuzzle>("PolaroidPuzzle");
        puzzle.enabled = false;
        var image = Get<PolaroidPuzzleImage>(puzzle, "_image");
        SceneFile.Set(image, "_dimensions", Get<object>(puzzle, "_dimensions"));
        // Passing true lets GetComponentInChildren find the Touchable even while its object is
        // inactive.
        image.GetComponentInChildren<Touchable>(true).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.6f);
        var dot = Get<PolaroidPuzzleDot>(puzzle, "_dot");
        dot.transform.localPosition = new Vector3(0f, -0.5f);
        dot.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.1f;
        Open(puzzle);
        Play(2f);
        Assert.Equal(0f, Developed(puzzle));
        Tap(dot);
        // The dot tap gets 0.6 s to take effect before any test starts shaking or dragging.
        Play(0.6f);
        return puzzle;
    }

    private static float Developed(PolaroidPuzzle puzzle)
    {
        return Get<PolaroidPuzzleImage>(puzzle, "_image").Renderer.material.GetFloat("_FadeValue");
    }

    private static void Shake(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // The x acceleration flips between +1.5 and -1.5 every frame, so the frame count sets
            // the shake's length; resting acceleration is restored afterwards.
            EngineHost.SetAcceleration(new Vector3(i % 2 == 0 ? 1.5f : -1.5f, 0f, -1f));
            EngineHost.Step(Program.FrameTime);
        }
        EngineHost.SetAcceleration(new Vector3(0f, 0f, -1f));
    }

    [Fact]
    public void ShakingThePhoneDevelopsThePhotoItsDotShows()
    {
        var puzzle = Build();
        var photo = Get<PolaroidPuzzleImage>(puzzle, "_image");
        Shake(20);
        // The first shake must move the photo off the origin.
        Assert.NotEqual(Vector3.zero, photo.transform.position);
        Play(1f);
        Assert.Equal(0, Completions);
        // Twenty frames of shaking leave the photo between 0.5 and 0.7 developed, short of
        // completion.
        Assert.InRange(Developed(puzzle), 0.5f, 0.7f);

        // Twenty more frames finish the development and complete the puzzle.
        Shake(20);
        Assert.Equal(1, Completions);
        Tap(puzzle);
        Play(1.1f);
        // After completion, a tap on the puzzle and 1.1 s of play hide the dot.
        Assert.False(Get<PolaroidPuzzleDot>(puzzle, "_dot").gameObject.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void DraggingThePhotoAboutDevelopsItToo()
    {
        var puzzle = Build();
        var photo = Get<PolaroidPuzzleImage>(puzzle, "_image").GetComponentInChildren<Touchable>().gameObject;
        // One 600-pixel drag up is not enough; a further drag down and another up complete the
        // puzzle.
        PlayerInput.Drag(photo, new Vector2(0f, 600f));
        Play(1f);
        Assert.Equal(0, Completions);

        PlayerInput.Drag(photo, new Vector2(0f, -600f));
        PlayerInput.Drag(photo, new Vector2(0f, 600f));
        Play(0.1f);
        Assert.Equal(1, Completions);
    }
}
