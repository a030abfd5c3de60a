// Stand-in for the scene file of the Comfort chapter (Unity engine's scene data): the title and three
// intro panels (each done as soon as shown, then waiting for its button; the title's button is the first
// intro button), the jigsaw (pieces pushed out of place), the end node (its next button) and the outro
// (its button and the next level's), side by side in the content sequence, each button at the foot of
// its panel.
using Levels.Comfort;
using Puzzles.Jigsaw;
using Renmelor.CSM;
using UnityEngine;

public static class ComfortScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<ComfortLevel>(roots);
        var buttons = ChapterScene.More<NavButton>(level, "_introButtons", 4);
        PuzzleScenes.Point(level, "_titleButton", buttons[0]);
        var puzzle = (JigsawPuzzle)SceneFile.Get(level, "_puzzle");
        PuzzleScenes.Jigsaw(puzzle, 0.2f);
        puzzle.PushPieces(0.15f);

        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        var intro = new[] { "title", "intro1", "intro2", "intro3" };
        var nodes = new GameObject[intro.Length + 3];
        for (int i = 0; i < intro.Length; i++)
        {
            nodes[i] = SceneFile.Add(sequence, intro[i], typeof(ContentNode), typeof(BasicTimedContent));
            nodes[i].GetComponent<BasicTimedContent>().duration = 0f;
        }
        nodes[intro.Length] = puzzle.gameObject;
        nodes[intro.Length + 1] = ((Component)SceneFile.Get(level, "_endNode")).gameObject;
        nodes[intro.Length + 2] = ((Component)SceneFile.Get(level, "_outro")).gameObject;
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.position = new Vector3(i, 0f, 0f);
        for (int i = 0; i < buttons.Length; i++) buttons[i].transform.position = nodes[i].transform.position + Vector3.down * 0.35f;
        foreach (var (button, node) in new[] { ("_puzzleNextButton", 5), ("_outroButton", 6), ("_nextLevelButton", 6) })
        {
            ((Component)SceneFile.Get(level, button)).transform.position = nodes[node].transform.position + Vector3.down * 0.35f;
        }
        SceneFile.Sequence(sequence, nodes);
        ChapterScene.Manual(sequence, 0, 1, 2, 3);
    }
}
