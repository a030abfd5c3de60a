/*
 * Builds content sequences from panel types set a unit apart along x, so the camera's x reads off
 * the node it frames, and checks when a sequence waits, pans, goes back and runs a custom
 * transition; the last test does the same for a puzzle sequence moved by swipes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Puzzles.TapToContinuePuzzle;
using Renmelor.CSM;
using UnityEngine;
using Xunit;

public class ContentSequenceTests : GameTest
{
    // A level's content sequence: one node a panel, a unit apart from left to right, each framed by its camera region.
    private static ContentSequence Sequence(params Type[] panels)
    {
        InputScene.Load(roots =>
        {
            var nodes = SceneFile.Sequence(SceneFile.Root<ContentSequence>(roots), panels);
            // Node i sits at x = i, so a camera x of 1 means node 1 is framed.
            for (int i = 0; i < nodes.Length; i++) nodes[i].transform.position = new Vector3(i, 0f, 0f);
            // Each tap-to-continue panel gets a collider on its accept, so PlayerInput can hit it.
            foreach (var puzzle in nodes.Select(n => n.GetComponent<TapToContinuePuzzle>()).Where(p => p != null)) Accept(puzzle);
        }, typeof(ContentSequence));
        Play(0.1f);
        return Find<ContentSequence>();
    }

    // A tap-to-continue puzzle's accept, touched on its art (a fifth of a unit wide) at the puzzle's centre.
    private static void Accept(TapToContinuePuzzle puzzle)
    {
        ((Component)SceneFile.Get(puzzle, "_accept")).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.1f);
    }

    private static float CameraX
    {
        get { return LevelCamera.Instance.transform.position.x; }
    }

    [Fact]
    public void TheSequenceWaitsForEachNodeToCompleteThenPansToTheNext()
    {
        var sequence = Sequence(typeof(TapToContinuePuzzle), typeof(BasicTimedContent), typeof(BasicTimedContent));
        Play(2f);
        // The asserts expect Next to leave the sequence on node 0, still only started, because its
        // puzzle has not been accepted.
        sequence.Next();
        Play(1f);
        Assert.Equal(0, sequence.CurrentNode.Index);
        Assert.Equal(ContentNode.State.Started, sequence.CurrentNode.CurrentState);

        // Accepting completes the puzzle: one second later the camera is partway between x 0 and
        // 1, and after 1.1 s more it rests on node 1.
        PlayerInput.Tap(((Component)SceneFile.Get(sequence.CurrentNode.GetComponent<TapToContinuePuzzle>(), "_accept")).gameObject);
        Play(1f);
        Assert.Equal(ContentSequence.State.Transition, sequence.CurrentState);
        Assert.InRange(CameraX, 0.1f, 0.9f);
        Play(1.1f);
        Assert.Equal(1, sequence.CurrentNode.Index);
        Assert.Equal(1f, CameraX, 3);
        // The timed panel then finishes by itself, and the pan lands on the last node at x 2.
        Play(3.1f);
        Assert.True(sequence.IsLast);
        Assert.Equal(2f, CameraX, 3);
        AssertNoExceptions();
    }

    [Fact]
    public void TheSequenceGoesBackOnlyFromANodeThatAllowsIt()
    {
        var sequence = Sequence(typeof(BasicTimedContent), typeof(BasicTimedContent), typeof(BasicTimedContent));
        // Only the third node is allowed to send the sequence back.
        SceneFile.Set(sequence.Nodes[2], "_canGoBack", true);
        Play(3.2f);
        // From the third node, Previous pans back to node 1.
        sequence.Previous();
        Play(2.1f);
        Assert.Equal(1, sequence.CurrentNode.Index);

        Play(1f);
        Assert.True(sequence.CanGoBack);
        // The asserts expect a second Previous to leave the sequence running on node 1 with the
        // camera at x 1.
        sequence.Previous();
        Play(2.1f);
        Assert.Equal(1, sequence.CurrentNode.Index);
        Assert.Equal(1f, CameraX, 3);
        Assert.Equal(ContentSequence.State.Running, sequence.CurrentState);
    }

    [Fact]
    public void ACompoundNodeCompletesWithAllItsPartsAndALevelsCustomTransitionLeadsOn()
    {
        var sequence = Sequence(typeof(CompoundContent), typeof(BasicTimedContent));
        // The first node leaves through a custom transition with the id "door"; SetCustomOverride
        // supplies the routine for that id, and every update it makes is recorded in heard.
        var toNext = sequence.Nodes[0].ToNext;
        toNext.type = TransitionType.Custom;
        SceneFile.Set(toNext.Custom, "_id", "door");
        var heard = new List<float>();
        toNext.OnUpdateEvent.AddListener(info => heard.Add(info.t));
        sequence.SetCustomOverride("door", (from, to, update) => Door(update));
        var parts = (ContentNode[])SceneFile.Get(sequence.CurrentNode.GetComponent<CompoundContent>(), "_nodes");

        // A compound node completes only when all its parts do, so after one part it is still
        // Started.
        parts[0].CompleteNode();
        Play(1f);
        Assert.Equal(ContentNode.State.Started, sequence.CurrentNode.CurrentState);
        parts[1].CompleteNode();
        Play(0.2f);
        // Door calls update twice, a frame apart, so heard is [0.5, 1] and the sequence has moved
        // on to node 1.
        Assert.Equal(new[] { 0.5f, 1f }, heard);
        Assert.Equal(1, sequence.CurrentNode.Index);
        AssertNoExceptions();
    }

    /// <summary>
    /// A two-frame transition: half done, one frame's wait, then done.
    /// </summary>
    private static IEnumerator Door(Action<float> update)
    {
        update(0.5f);
        yield return null;
        update(1f);
    }

    [Fact]
    public void PuzzleSequenceMovesOnAsEachPuzzleIsSolvedAndSwipesBackOnlyToSolvedOnes()
    {
        InputScene.Load(roots =>
        {
            var puzzles = SceneFile.Root<LevelPuzzleSequence>(roots);
            // The sequence is given the rig's camera, and its own camera object is destroyed.
            UnityEngine.Object.DestroyImmediate(puzzles.LevelCamera.gameObject);
            puzzles.LevelCamera = SceneFile.Root<LevelCamera>(roots);
            puzzles.Puzzles = Enumerable.Range(0, 2).Select(i =>
            {
                var puzzle = SceneFile.Add(puzzles, "puzzle" + i, typeof(TapToContinuePuzzle));
                puzzle.transform.position = new Vector3(i, 0f, 0f);
                Accept(puzzle.GetComponent<TapToContinuePuzzle>());
                return LevelPuzzleSequence.PuzzleProperties.ToPuzzleProperty(puzzle.GetComponent<AbstractPuzzle>());
            }).ToArray();
        }, typeof(LevelPuzzleSequence));
        Play(0.1f);
        var sequence = Find<LevelPuzzleSequence>();
        var swipeLeft = new Vector2(-300f, 0f);

        // A left swipe on the right half of the screen: until the first puzzle is solved, the
        // camera stays at x 0.
        PlayerInput.Touch(new Vector2(600f, 667f), swipeLeft);
        Play(1f);
        Assert.Equal(0f, CameraX, 2);
        PlayerInput.Tap(((Component)SceneFile.Get(sequence.ActivePuzzle, "_accept")).gameObject);
        Play(3f);
        Assert.Equal(1, sequence.ActivePuzzleIndex);
        Assert.Equal(1f, CameraX, 2);

        // A right swipe back to the solved puzzle leaves the active puzzle disabled, and swiping
        // left again enables it once more.
        PlayerInput.Touch(new Vector2(200f, 667f), -swipeLeft);
        Play(1f);
        Assert.Equal(0f, CameraX, 2);
        Assert.False(sequence.ActivePuzzle.enabled);
        PlayerInput.Touch(new Vector2(600f, 667f), swipeLeft);
        Play(1f);
        Assert.Equal(1f, CameraX, 2);
        Assert.True(sequence.ActivePuzzle.enabled);
        AssertNoExceptions();
    }
}
