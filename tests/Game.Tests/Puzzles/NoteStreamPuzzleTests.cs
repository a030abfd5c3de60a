using Puzzles.NoteStream;
using UnityEngine;
using Xunit;

public class NoteStreamPuzzleTests : PuzzleTest
{
    // The code never advances the stream's current position: tapped notes only raise its target. The
    // notes (each touched on its art, a sixth of a unit square) float in from a unit to the right of their places.
    [Fact]
    public void EachNoteTapsOnceAndRaisesTheStreamsTarget()
    {
        var puzzle = Add<NoteStreamPuzzle>("NoteStreamPuzzle");
        var notes = Get<System.Collections.Generic.List<NoteStreamPuzzleNote>>(puzzle, "_notes");
        for (int i = 0; i < notes.Count; i++)
        {
            // Notes 0.2 apart, so their 0.16 boxes never overlap.
            notes[i].transform.localPosition = new Vector3(0.2f * i, 0f);
            notes[i].gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.16f;
        }
        Open(puzzle);
        puzzle.StartPuzzle();
        // Three seconds let the notes float in to their places before they are tapped.
        Play(3f);
        Tap(notes[0]);
        Tap(notes[0]);
        Tap(notes[1]);
        Play(1f);

        // The repeated tap on the first note is ignored: two notes tapped give 2, not 3.
        Assert.Equal(2f, Get<float>(puzzle, "_targetPosition"));
        // A tapped note's art is squashed to zero width.
        Assert.Equal(0f, Get<Transform>(notes[0], "_note").localScale.x);
        Assert.Equal(0f, Get<float>(puzzle, "_currentPosition"));
        Assert.Equal(0, Completions);
        AssertNoExceptions();
    }
}
