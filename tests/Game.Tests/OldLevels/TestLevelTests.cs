/*
 * Runs each test level in its registered scene and checks how it responds to input. The empty
 * shells must lead back to the menu through the home button. The input level colours, grows and
 * moves its pieces, and the parallax level's test camera follows the arrow keys. The CSM test
 * level steps through its custom transitions, the slicer frames its starting region, and the
 * jigsaw level logs only the jigsaw that is solved. Each test loads its scene through
 * OldLevelScenes, using the layout method that fills that level's fields, then plays frames and
 * reads state back through the level's fields or the level camera.
 */
using System;
using System.Linq;
using Levels.BlinkingTest;
using Levels.BoilerTest;
using Levels.CSMTest;
using Levels.ImageSlicerTest;
using Levels.JigsawTest;
using Levels.SwappingPuzzleTest;
using Levels.TestNavButton;
using Puzzles.Jigsaw;
using UnityEngine;
using Xunit;

public class TestLevelTests : OldLevelTest
{
    /// <summary>
    /// Screen point of the object's GameObject, in the form the simulated touches and holds take.
    /// </summary>
    private static Vector2 OnScreen(Component thing)
    {
        return SceneObjects.ScreenPosition(thing.gameObject);
    }

    /// <summary>
    /// Read fresh on each access, so an assertion sees where the level camera is after the frames
    /// just played.
    /// </summary>
    private static Vector3 CameraAt
    {
        get { return LevelCamera.Instance.transform.position; }
    }

    // These levels are empty shells: all they build is what every level brings in, the level UI.
    [Theory]
    [InlineData(typeof(BlinkingTestLevel))]
    [InlineData(typeof(BoilerTestLevel))]
    [InlineData(typeof(SwappingPuzzleTestLevel))]
    [InlineData(typeof(TestNavButtonLevel))]
    public void AnEmptyTestLevelStartsWithTheLevelUIWhoseHomeButtonLeadsBackToTheMenu(Type level)
    {
        // No layout method is passed, so the scene holds only the level camera rig and the level
        // itself.
        OldLevelScenes.Load(level);
        Assert.IsType(level, LevelManager.CurrentLevel);
        Assert.Null(Find<LevelIntroUI>());
        Tap("buttonHome");
        // Leaving asks for confirmation first; the menu scene loads only after the dialogue's yes
        // button is tapped.
        Tap("DialogueBoxButton_general/yes");
        PlayUntil("scene_menu");
        AssertNoExceptions();
    }

    [Fact]
    public void TestInput_ATapColoursABackPieceALongPressGrowsItAndAFrontPieceDroppedOnItMovesOver()
    {
        var level = OldLevelScenes.Load<LevelTestInput>(OldLevelScenes.TestInput);
        var backs = level.GetComponentsInChildren<LevelTestInputPieceBack>();
        var front = level.GetComponentInChildren<LevelTestInputPieceFront>();
        // Two taps on the same back piece, after which the test expects its material to be yellow.
        Tap(backs[0]);
        Tap(backs[0]);
        Assert.Equal(Color.yellow, backs[0].GetComponent<Renderer>().material.color);
        // A 0.7 s hold followed by a second of play must leave the second back piece at twice its
        // size.
        InputScene.Hold(OnScreen(backs[1]), 0.7f);
        Play(1f);
        Assert.Equal(2f, backs[1].transform.localScale.x, 2);

        // Drags the front piece by the screen offset to the grown back piece; it must end at that
        // back's x of 0.25, at half scale.
        PlayerInput.Touch(OnScreen(front), OnScreen(backs[1]) - OnScreen(front));
        Play(1f);
        Assert.Equal(0.25f, front.transform.position.x, 2);
        Assert.Equal(0.5f, front.transform.localScale.x, 2);
        AssertNoExceptions();
    }

    [Fact]
    public void Parallax_TheArrowKeysMoveItsTestCamera()
    {
        var camera = Get<Transform>(OldLevelScenes.Load<ParallaxTestLevel>(), "_testCamera");
        // Holding right and up for a second must move the camera past 0.02 on both axes while its
        // depth stays at -1.
        EngineHost.SetKey(KeyCode.RightArrow, true);
        EngineHost.SetKey(KeyCode.UpArrow, true);
        Play(1f);
        Assert.True(camera.position.x > 0.02f && camera.position.y > 0.02f);
        Assert.Equal(-1f, camera.position.z);
    }

    [Fact]
    public void CSMTest_ItsSequenceShakesIntoTheSecondNodeAndPansToTheThirdByTheLevelsCustomTransitions()
    {
        // The layout places three timed nodes at x 0, 1 and 2, so the camera's x matches the
        // current node's index once a transition ends.
        var level = OldLevelScenes.Load<CSMTestLevel>(OldLevelScenes.CSMTest);
        Play(1.4f);
        // At 1.4 s the camera must not yet be at (1, 0), the second node's position.
        Assert.NotEqual(new Vector3(1f, 0f), new Vector3(CameraAt.x, CameraAt.y));
        Play(1f);
        Assert.Equal(1, level.ContentSequence.CurrentNode.Index);
        Assert.Equal(1f, CameraAt.x, 3);
        // Log captures the messages from 3.5 s of play; the second custom transition must log its
        // override and end on the third node, at x 2.
        Assert.Contains("[CustomTransition] Using custom object override", Log(() => Play(3.5f)));
        Assert.Equal(2, level.ContentSequence.CurrentNode.Index);
        Assert.Equal(2f, CameraAt.x, 3);
        AssertNoExceptions();
    }

    [Fact]
    public void ImageSlicerTest_StartsFramingItsStartingRegion()
    {
        // The layout puts _startingRegion at (2, 1), so the camera must start there in x and y.
        OldLevelScenes.Load<ImageSlicerTestLevel>(OldLevelScenes.ImageSlicerTest);
        Assert.Equal(new Vector2(2f, 1f), (Vector2)CameraAt);
    }

    [Fact]
    public void JigsawTest_LogsTheJigsawThatIsSolved()
    {
        var level = OldLevelScenes.Load<JigsawPuzzleTestLevel>(OldLevelScenes.JigsawTest);
        var inner = Get<JigsawPuzzle>(level, "_inner");
        // Drags each of the inner jigsaw's pieces to the screen point of its solution offset in
        // its parent's space, half a second apart, capturing the log the whole time.
        string log = Log(() =>
        {
            foreach (var piece in inner.Pieces)
            {
                var from = OnScreen(piece);
                PlayerInput.Touch(from, (Vector2)Camera.main.WorldToScreenPoint(piece.transform.parent.TransformPoint(piece.SolutionOffset)) - from);
                Play(0.5f);
            }
        });
        // The layout names each jigsaw by its field without the underscore, so "_inner" logs as
        // "inner"; the untouched "outer" must not appear.
        Assert.Contains("Puzzle Complete: " + inner.Name, log);
        Assert.DoesNotContain("Puzzle Complete: " + Get<JigsawPuzzle>(level, "_outer").Name, log);
        AssertNoExceptions();
    }
}
