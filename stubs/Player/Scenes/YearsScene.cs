// Stand-in for the scene file of the Years chapter (Unity engine's scene data): the years' camera, a
// panel of each kind the timeline fades through (groups in sequence, cumulative sprites, several
// sequences, a zoom) in front of it, the pane scrolling with the timeline, the clock on its canvas
// group (touched on a circle the size of its face), and below it the slider's track (as long as a
// quarter of the screen's height; its handle touched on a box the size of its art) and top speed (a
// unit a second).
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
        var clock = (Component)SceneFile.Get(level, "_clockMinigame");
        clock.transform.SetParent(((Component)SceneFile.Get(level, "_clockCanvasGroup")).transform, false);
        clock.gameObject.AddComponent<CircleCollider2D>().radius = 0.15f;
        SceneFile.Set(level, "_maxSpeed", 1f);
        var slider = (Component)SceneFile.Get(level, "_slider");
        SceneFile.Set(slider, "_length", 0.25f);
        slider.transform.localPosition = new Vector3(-0.125f, -0.3f, 0f);
        ((Component)SceneFile.Get(slider, "_handleInput")).gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.08f;
    }
}
