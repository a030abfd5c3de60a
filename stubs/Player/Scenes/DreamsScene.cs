// Stand-in for the scene file of the Dreams chapter (Unity engine's scene data): title, Krish's
// first dream, his last one scrolled down to (it lies where the scroller ends), the tram (the
// midtro), the strip, Florence's first dream and the outro, whose shown button is the chapter's end
// button; each panel is named for its part. The level watches these nodes and puzzles. Each button
// stands at the foot of its panel's view (of the strip's end, for the strip and the outro); the two
// dream panels scroll a quarter panel down.
using Game.Levels.Dreams;
using Levels.Dreams;
using Puzzles.Dream;
using UnityEngine;

public static class DreamsScene
{
    private const float PanelSpacing = 1.2f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<DreamsLevel>(roots);
        var nodes = SceneFile.Sequence(ChapterScene.NewSequence(level),
            typeof(DreamsLevelTitlePanel), typeof(DreamsLevelPuzzlePanel), typeof(DreamsLevelScrollPuzzlePanel), typeof(DreamsLevelTramPanel),
            typeof(DreamsLevelScrollPanel), typeof(DreamsLevelPuzzlePanel), typeof(DreamsLevelScrollPanel));
        var names = new[] { "title", "krish", "krishLast", "tram", "strip", "florence", "outro" };
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].transform.position = Vector3.down * PanelSpacing * i;
            nodes[i].name = names[i];
        }

        SceneFile.Set(SceneFile.Get(nodes[0].GetComponent<DreamsLevelTitlePanel>(), "_button"), "_state", NavButtonState.Visible);
        PuzzleScenes.Point(level, "_firstKrishPuzzle", SceneFile.Get(nodes[1].GetComponent<DreamsLevelPuzzlePanel>(), "_puzzle"));
        PuzzleScenes.Point(level, "_finalKrishPuzzle", SceneFile.Get(nodes[2].GetComponent<DreamsLevelScrollPuzzlePanel>(), "_puzzle"));
        PuzzleScenes.Point(level, "_finalKrishPuzzlePanel", nodes[2].GetComponent<ContentNode>());
        PuzzleScenes.Point(level, "_midtro", nodes[3].GetComponent<ContentNode>());
        PuzzleScenes.Point(level, "_midtroStrip", nodes[4].GetComponent<ContentNode>());
        PuzzleScenes.Point(level, "_firstFlorencePuzzle", SceneFile.Get(nodes[5].GetComponent<DreamsLevelPuzzlePanel>(), "_puzzle"));
        PuzzleScenes.Point(level, "_firstFlorencePuzzlePanel", nodes[5].GetComponent<ContentNode>());
        PuzzleScenes.Point(level, "_outro", nodes[6].GetComponent<ContentNode>());
        PuzzleScenes.Point(nodes[6].GetComponent<DreamsLevelScrollPanel>(), "_button", SceneFile.Get(level, "_endButton"));
        foreach (var puzzle in new[] { "_firstKrishPuzzle", "_finalKrishPuzzle", "_firstFlorencePuzzle" }) PuzzleScenes.Dream((DreamPuzzle)SceneFile.Get(level, puzzle));
        foreach (var i in new[] { 4, 6 })
        {
            var panel = nodes[i].GetComponent<DreamsLevelScrollPanel>();
            SceneFile.Set(SceneFile.Get(panel, "_button"), "_state", NavButtonState.Visible);
            var end = ChapterScene.Scroller((ContentScroller)SceneFile.Get(panel, "_scroller"), nodes[i], PanelSpacing / 2f);
            Foot(panel, end);
        }
        foreach (var i in new[] { 1, 5 })
        {
            var panel = nodes[i].GetComponent<DreamsLevelPuzzlePanel>();
            ChapterScene.Scroller((ContentScroller)SceneFile.Get(panel, "_scroller"), nodes[i], PanelSpacing / 4f);
            Foot(panel, nodes[i].transform.position);
        }
        var scrolled = nodes[2].GetComponent<DreamsLevelScrollPuzzlePanel>();
        var puzzleEnd = ChapterScene.Scroller((ContentScroller)SceneFile.Get(scrolled, "_scroller"), nodes[2], PanelSpacing / 2f);
        ((Component)SceneFile.Get(scrolled, "_puzzle")).transform.position = puzzleEnd;
        Foot(scrolled, puzzleEnd);
        Foot(nodes[0].GetComponent<DreamsLevelTitlePanel>(), nodes[0].transform.position);
        Foot(nodes[3].GetComponent<DreamsLevelTramPanel>(), nodes[3].transform.position);
    }

    // The panel's button at the foot of the view that centres on that point.
    private static void Foot(Component panel, Vector3 view)
    {
        ((Component)SceneFile.Get(panel, "_button")).transform.position = view + Vector3.down * 0.35f;
    }
}
