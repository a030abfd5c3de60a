// Stand-in for the scene file of the Years chapter (Unity engine's scene data): the years' camera, a
// panel of each kind the timeline fades through (groups in sequence, cumulative sprites, several
// sequences, a zoom) in front of it, the pane scrolling with the timeline, the clock on its canvas
// group, and the slider's track (as long as a quarter of the screen's height) and top speed (a unit a second).
using System.Linq;
using Levels.Years;
using UnityEngine;

public static class YearsScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<YearsLevel>(roots);
        SceneFile.Add(level, "YearsCamera", typeof(YearsLevelCamera)).transform.localPosition = new Vector3(0f, 0f, -1f);
        PuzzleScenes.Point(level, "_panels", new[] { typeof(YearsLevelFadeSequence), typeof(YearsLevelFadeCumulative), typeof(YearsLevelFadeMultiSequence), typeof(YearsLevelPanelZoom) }
            .Select(p => (AbstractYearsLevelFadeBehaviour)SceneFile.Add(level, p.Name, p).GetComponent(p)).ToArray());
        SceneFile.Add(level, "ScrollingPane", typeof(YearsLevelScrollingPane));
        ((Component)SceneFile.Get(level, "_clockMinigame")).transform.SetParent(((Component)SceneFile.Get(level, "_clockCanvasGroup")).transform, false);
        SceneFile.Set(level, "_maxSpeed", 1f);
        SceneFile.Set(SceneFile.Get(level, "_slider"), "_length", 0.25f);
    }
}
