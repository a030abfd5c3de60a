// Stand-in for the scene file of the Memories chapter (Unity engine's scene data): its parts side by side,
// a unit apart, in the order the chapter visits them: the intro strip (scrolling from the start, its
// button at its foot), kid Florence (her button at her foot), the two collages and the two additions
// each on its canvas (the butterfly camera on the last collage), mum's midtro, the list of sums (the
// window button where it ends), the clock's timeline of three ages (the clock touched on a circle the
// size of its face) and the outro strip with its end button.
using System.Linq;
using Levels.Memories;
using Puzzles.Art;
using Puzzles.Math;
using UnityEngine;

public static class MemoriesScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<MemoriesLevel>(roots);
        Strip(level, "_introCameraRegion", "_introScroller", "_firstIntroButton", 0f);
        SceneFile.Set(SceneFile.Get(level, "_introScroller"), "_enabledOnStart", true);
        Place(level, "_kidCameraRegion", 1f);
        AtFoot(level, "_secondIntroButton", 1f);
        var art = new[] { 2f, 3f }.Select((x, i) => OnCanvas<ArtPuzzle>(level, "collage" + (i + 1), x)).ToArray();
        foreach (var puzzle in art) PuzzleScenes.Collage(puzzle);
        PuzzleScenes.Point(level, "_artPuzzles", art);
        var camera = Place(level, "_butterflyRenderCamera", 3f);
        PuzzleScenes.Point(camera, "_puzzle", art[1]);
        Place(level, "_midtro", 4f);
        var math = new[] { 5f, 6f }.Select((x, i) => OnCanvas<MathPuzzle>(level, "sum" + (i + 1), x)).ToArray();
        foreach (var puzzle in math) PuzzleScenes.Addition(puzzle);
        SceneFile.Set(math[0], "_isFirstPuzzle", true);
        SceneFile.Set(math[1], "_isFinalPuzzle", true);
        PuzzleScenes.Point(level, "_mathPuzzles", math);
        var listEnd = ((Component)SceneFile.Get(Place(level, "_mathList", 7f), "_cameraRegionEnd")).transform;
        listEnd.localPosition = Vector3.down;
        ((Component)SceneFile.Get(level, "_windowButton")).transform.position = listEnd.position + Vector3.down * 0.35f;
        Place(level, "_windowCameraRegion", 8f);
        var timeline = Place(level, "_clockTimeline", 9f);
        ((Component)SceneFile.Get(timeline, "_clock")).gameObject.AddComponent<CircleCollider2D>().radius = 0.15f;
        PuzzleScenes.Point(timeline, "_frames", new[] { 5, 7, 9 }.Select(age =>
        {
            var frame = SceneFile.Add(timeline, "Frame" + age, typeof(MemoriesLevelTimelineBehaviourFrame1)).GetComponent<MemoriesLevelTimelineBehaviourFrame1>();
            SceneFile.Set(frame, "_age", age);
            return (AbstractMemoriesLevelTimelineBehaviour)frame;
        }).ToArray());
        Strip(level, "_outroCameraRegion", "_outroScroller", "_endLevelButton", 10f);
    }

    private static Component Place(Component level, string field, float x)
    {
        var part = (Component)SceneFile.Get(level, field);
        part.transform.localPosition = new Vector3(x, 0f, 0f);
        return part;
    }

    // A button at the foot of the part there.
    private static void AtFoot(Component level, string button, float x)
    {
        Place(level, button, x).transform.localPosition += Vector3.down * 0.35f;
    }

    // A strip scrolling from its region down to a region two units below, where its button is shown.
    private static void Strip(Component level, string region, string scroller, string button, float x)
    {
        var start = Place(level, region, x);
        var strip = (ContentScroller)SceneFile.Get(level, scroller);
        PuzzleScenes.Point(strip, "_startRegion", start);
        ((Component)SceneFile.Get(strip, "_endRegion")).transform.position = start.transform.position + Vector3.down * 2f;
        var end = (NavButton)Place(level, button, x);
        end.transform.localPosition += Vector3.down * 2f;
        SceneFile.Set(end, "_state", NavButtonState.Visible);
    }

    // A UI puzzle on a world-space canvas of its own (a thousand canvas pixels a unit).
    private static T OnCanvas<T>(Component level, string name, float x) where T : Component
    {
        var canvas = SceneFile.Add(level, name + "Canvas", typeof(Canvas));
        canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        canvas.transform.localPosition = new Vector3(x, 0f, 0f);
        canvas.transform.localScale = Vector3.one * 0.001f;
        return SceneFile.Add(canvas.GetComponent<Canvas>(), name, typeof(T)).GetComponent<T>();
    }
}
