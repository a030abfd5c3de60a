/*
 * Tests the addition puzzle by dragging number pieces onto its answer field. Answer reads the
 * missing term back from the two labels, and DragOntoTheAnswer finds the piece holding a given
 * value and drags it to the field. The test checks that a wrong piece leaves the puzzle unsolved
 * and that the right one completes it once.
 */
using System.Linq;
using Puzzles.Math;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MathPuzzleTests : PuzzleTest
{
    internal static void DragOntoTheAnswer(MathPuzzle puzzle, int value)
    {
        var piece = puzzle.GetComponentsInChildren<MathPuzzlePiece>().First(x => x.Value == value);
        // The drag delta is the field's screen position minus the piece's, so the finger ends on
        // the field wherever the layout puts the two.
        PlayerInput.Drag(piece.gameObject, OnScreen(Get<Image>(puzzle, "_answerField").transform.position) - OnScreen(piece.transform.position));
        Play(1f);
    }

    internal static int Answer(MathPuzzle puzzle)
    {
        // With labels such as "3 +" and "= 8", trimming leaves 3 and 8, so the missing term is 8 -
        // 3 = 5.
        int first = int.Parse(Get<Text>(puzzle, "_firstTermLabel").text.TrimEnd('+', ' '));
        return int.Parse(Get<Text>(puzzle, "_solutionLabel").text.TrimStart('=', ' ')) - first;
    }

    [Fact]
    public void DraggingTheMissingTermOntoTheAnswerSolvesIt()
    {
        var puzzle = AddOnCanvas<MathPuzzle>();
        PuzzleScenes.Addition(puzzle);
        Open(puzzle);
        puzzle.StartPuzzle();
        Play(1f);
        // This picks the first piece whose value differs from the answer; First throws if every
        // piece holds the answer.
        DragOntoTheAnswer(puzzle, Object.FindObjectsOfType<MathPuzzlePiece>().Select(x => x.Value).First(v => v != Answer(puzzle)));
        Assert.Equal(0, Completions);

        DragOntoTheAnswer(puzzle, Answer(puzzle));
        Assert.Equal(1, Completions);
        AssertNoExceptions();
    }
}
