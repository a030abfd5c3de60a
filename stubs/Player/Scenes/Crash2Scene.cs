// Stand-in for the scene file of the second Crash chapter (Unity engine's scene data): four dial
// puzzles (frames 1 to 4, the last with three dials) down a scrolled strip, from the start region to the end region, with the
// audio managers that follow them; at the end region, the outro's spinning, animated picture and the
// end button below it.
using Levels.Crash2;
using Puzzles.Dial;
using UnityEngine;

public static class Crash2Scene
{
    private const float PanelSpacing = 1.2f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<Crash2Level>(roots);
        var renderers = new[] { typeof(Frame1DialRenderer), typeof(Frame2DialRenderer), typeof(Frame3DialRenderer), typeof(Frame4DialRenderer) };
        var puzzles = ChapterScene.More<DialPuzzle>(level, "_puzzles", renderers.Length);
        for (int i = 0; i < puzzles.Length; i++)
        {
            PuzzleScenes.Dial(puzzles[i], renderers[i], i == 3 ? 3 : 2);
            puzzles[i].transform.position = Vector3.down * PanelSpacing * (i + 1);
        }
        var end = (CameraRegionComponent)SceneFile.Get(level, "_cameraRegionEnd");
        end.transform.position = Vector3.down * PanelSpacing * (puzzles.Length + 1);
        var outro = (GameObject)SceneFile.Get(level, "_outro");
        outro.transform.position = end.transform.position;
        ((Component)SceneFile.Get(level, "_endButton")).transform.position = end.transform.position + Vector3.down * 0.35f;

        var scroller = (ContentScroller)SceneFile.Get(level, "_contentScroller");
        PuzzleScenes.Point(scroller, "_startRegion", SceneFile.Get(level, "_cameraRegionStart"));
        PuzzleScenes.Point(scroller, "_endRegion", puzzles[0].GetComponent<CameraRegionComponent>());
        SceneFile.Set(scroller, "_enabledOnStart", true);

        PuzzleScenes.Point(level.GetComponent<Crash2LevelAudioManager>(), "_puzzles", puzzles);
        PuzzleScenes.Point(level.GetComponent<Crash2LevelAudioManagerPerPuzzle>(), "_puzzles", puzzles);

        var picture = SceneFile.Add(outro.transform, "picture",
            typeof(MeshRenderer), typeof(Crash2LevelMaterialAnimator), typeof(Crash2LevelObjectSpinner));
        PuzzleScenes.Point(picture.GetComponent<Crash2LevelMaterialAnimator>(), "_renderer", picture.GetComponent<MeshRenderer>());
    }
}
