using Puzzles.NoteStream;
using UnityEngine;
using Xunit;

public class NoteStreamPuzzleTests : PuzzleSceneTest
{
    // The code never advances the stream's current position: tapped notes only raise its target.
    [Fact]
    public void EachNoteTapsOnceAndRaisesTheStreamsTarget()
    {
        var puzzle = Build<NoteStreamPuzzle>(p =>
        {
            foreach (var note in Get<System.Collections.Generic.List<NoteStreamPuzzleNote>>(p, "_notes")) note.gameObject.AddComponent<BoxCollider2D>();
        });
        var notes = Get<System.Collections.Generic.List<NoteStreamPuzzleNote>>(puzzle, "_notes");
        puzzle.StartPuzzle();
        Play(1f);
        Tap(notes[0]);
        Tap(notes[0]);
        Tap(notes[1]);
        Play(1f);

        Assert.Equal(2f, Get<float>(puzzle, "_targetPosition"));
        Assert.Equal(0f, Get<Transform>(notes[0], "_note").localScale.x);
        Assert.Equal(0f, Get<float>(puzzle, "_currentPosition"));
        Assert.Equal(0, Completions);
        AssertNoExceptions();
    }
}
