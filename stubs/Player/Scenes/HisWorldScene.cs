// Stand-in for the scene file of the His World chapter (Unity engine's scene data): the intro (on its
// canvas, a while on screen before its start button moves the sequence on), then the three jigsaws
// (pieces pushed out of place) one over the other below it; his head is the second jigsaw's last piece,
// carried over from the first picture, and his body the third's.
using Levels.HisWorld;
using Puzzles.Jigsaw;
using Renmelor.CSM;
using UnityEngine;
using UnityEngine.UI;

public static class HisWorldScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<HisWorldLevel>(roots);
        var intro = (ContentNode)SceneFile.Get(level, "_intro");
        intro.gameObject.AddComponent<BasicTimedContent>();
        SceneFile.Add(intro, "canvas", typeof(Canvas), typeof(GraphicRaycaster));
        var puzzles = SceneFile.Add(level, "puzzles", typeof(ContentNode));
        puzzles.transform.position = Vector3.down * 1.2f;
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        SceneFile.Sequence(sequence, intro.gameObject, puzzles);
        ChapterScene.Manual(sequence, 0);

        foreach (var field in new[] { "_firstPuzzle", "_secondPuzzle", "_thirdPuzzle" })
        {
            var puzzle = (JigsawPuzzle)SceneFile.Get(level, field);
            PuzzleScenes.Jigsaw(puzzle, 0.2f);
            puzzle.PushPieces(0.15f);
            puzzle.transform.position = puzzles.transform.position;
        }
        PuzzleScenes.Point(level, "_head", Last((JigsawPuzzle)SceneFile.Get(level, "_secondPuzzle")));
        PuzzleScenes.Point(level, "_body", Last((JigsawPuzzle)SceneFile.Get(level, "_thirdPuzzle")));
    }

    private static JigsawPuzzlePiece Last(JigsawPuzzle puzzle)
    {
        return puzzle.Pieces[puzzle.Pieces.Length - 1];
    }
}
