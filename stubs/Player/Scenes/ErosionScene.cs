// Stand-in for the scene file of the Erosion chapter (Unity engine's scene data): its panels in
// order in their sequence; the last panel's next button is the chapter's end button.
using Levels.Erosion;
using UnityEngine;

public static class ErosionScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<ErosionLevel>(roots);
        var nodes = SceneFile.Sequence(ChapterScene.NewSequence(level),
            typeof(ErosionLevelIntroPanel), typeof(ErosionLevelDeskPanel), typeof(ErosionLevelThemPanel), typeof(ErosionLevelKrishPanel));
        PuzzleScenes.Point(nodes[3].GetComponent<ErosionLevelKrishPanel>(), "_nextButton", SceneFile.Get(level, "_endLevelButton"));
        PuzzleScenes.Dream((Puzzles.Dream.DreamPuzzle)SceneFile.Get(nodes[3].GetComponent<ErosionLevelKrishPanel>(), "_puzzle"));
    }
}
