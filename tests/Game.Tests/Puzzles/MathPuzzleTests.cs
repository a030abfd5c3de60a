using System.Linq;
using Puzzles.Math;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MathPuzzleTests : PuzzleSceneTest
{
    private MathPuzzle Build()
    {
        return BuildOnCanvas<MathPuzzle>(PuzzleScenes.Addition);
    }

    internal static void DragOntoTheAnswer(MathPuzzle puzzle, int value)
    {
        var piece = puzzle.GetComponentsInChildren<MathPuzzlePiece>().First(x => x.Value == value);
        var screen = Camera.main.WorldToScreenPoint(piece.transform.position);
        PlayerInput.Drag(piece.gameObject, (Vector2)(Camera.main.WorldToScreenPoint(Get<Image>(puzzle, "_answerField").transform.position) - screen));
        Play(1f);
    }

    internal static int Answer(MathPuzzle puzzle)
    {
        int first = int.Parse(Get<Text>(puzzle, "_firstTermLabel").text.TrimEnd('+', ' '));
        return int.Parse(Get<Text>(puzzle, "_solutionLabel").text.TrimStart('=', ' ')) - first;
    }

    [Fact]
    public void DraggingTheMissingTermOntoTheAnswerSolvesIt()
    {
        var puzzle = Build();
        puzzle.StartPuzzle();
        Play(1f);
        DragOntoTheAnswer(puzzle, Object.FindObjectsOfType<MathPuzzlePiece>().Select(x => x.Value).First(v => v != Answer(puzzle)));
        Assert.Equal(0, Completions);

        DragOntoTheAnswer(puzzle, Answer(puzzle));
        Assert.Equal(1, Completions);
        AssertNoExceptions();
    }
}
