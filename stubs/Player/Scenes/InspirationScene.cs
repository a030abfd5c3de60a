// Stand-in for the scene file of the Inspiration chapter (Unity engine's scene data): its panels in order,
// side by side, in a content sequence; the strips each scroller runs down, with what waits at each strip's
// end (the title's and the helping panel's buttons, the push puzzle with its button, the little paper
// drawn up on its collider, its outline boiling through its frames, and the big paper touched on its
// art); the room, twice the view each way (its panel's region and the zoom-pan's outer one; zoomed in,
// the view is the default region at its centre), its untidy things spread over it, the second outside
// the zoomed-in view, each touched on its collider; the notepad's pictures and brush, its button below it.
using Levels.Inspiration;
using UnityEngine;

public static class InspirationScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<InspirationLevel>(roots);
        var nodes = SceneFile.Sequence(ChapterScene.NewSequence(level),
            typeof(InspirationLevelTitlePanel), typeof(InspirationLevelHelpingPanel), typeof(InspirationLevelRoomPanel),
            typeof(InspirationLevelInspiredPanel), typeof(InspirationLevelFlorencePanel), typeof(InspirationLevelDrawingPanel));
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.localPosition = new Vector3(2f * i, 0f, 0f);
        PuzzleScenes.Point(level, "_endPanel", nodes[5].GetComponent<InspirationLevelDrawingPanel>());

        foreach (var scroller in level.GetComponentsInChildren<ContentScroller>())
        {
            ((Component)SceneFile.Get(scroller, "_endRegion")).transform.localPosition = new Vector3(0f, -1f, 0f);
        }
        var end = new Vector3(0f, -1f, 0f);
        var title = nodes[0].GetComponent<InspirationLevelTitlePanel>();
        ((Component)SceneFile.Get(title, "_navButton")).transform.localPosition = end + Vector3.down * 0.35f;
        var helping = nodes[1].GetComponent<InspirationLevelHelpingPanel>();
        ((Component)SceneFile.Get(helping, "_navButton")).transform.localPosition = end + Vector3.down * 0.35f;
        var push = (Component)SceneFile.Get(helping, "_pushPuzzle");
        push.transform.localPosition = end;
        ((Component)SceneFile.Get(push, "_characterStart")).transform.localPosition = new Vector3(-0.2f, 0.1f, 0f);
        ((Component)SceneFile.Get(push, "_characterEnd")).transform.localPosition = new Vector3(0.2f, 0.1f, 0f);
        var button = (Component)SceneFile.Get(push, "_button");
        button.transform.localPosition = new Vector3(0f, -0.15f, 0f);
        button.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.15f;

        var room = nodes[2].GetComponent<InspirationLevelRoomPanel>();
        var whole = new Vector2(1.125f, 2f);
        ((CameraRegionComponent)SceneFile.Get(nodes[2].GetComponent<ContentNode>(), "_cameraRegion")).region.Size = whole;
        ((CameraRegionComponent)SceneFile.Get(SceneFile.Get(room, "_zoomPanController"), "_outer")).region.Size = whole;
        for (int i = 0; i < 2; i++)
        {
            var thing = SceneFile.Add(room, "thing" + i, typeof(InspirationLevelRoomObject));
            thing.transform.localPosition = new Vector3(0.5f * i - 0.1f, 0.15f - 0.45f * i, 0f);
            foreach (var messy in (GameObject[])SceneFile.Get(thing.GetComponent<InspirationLevelRoomObject>(), "_messy"))
            {
                messy.AddComponent<Touchable>();
                messy.AddComponent<BoxCollider2D>().size = Vector2.one * 0.15f;
            }
        }
        var paper = (Component)SceneFile.Get(nodes[4].GetComponent<InspirationLevelFlorencePanel>(), "_paper");
        paper.transform.localPosition = end;
        ((Component)SceneFile.Get(paper, "_touchableSmall")).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.15f);
        var big = (Component)SceneFile.Get(paper, "_touchableBig");
        big.transform.SetParent(((Component)SceneFile.Get(paper, "_bigPaperContainer")).transform, false);
        big.transform.localPosition = new Vector3(0f, -0.3f, 0f);
        big.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.6f);
        var boiler = (Component)SceneFile.Get(paper, "_smallBoiler");
        var drawing = nodes[5].GetComponent<InspirationLevelDrawingPanel>();
        PuzzleScenes.Dream((Puzzles.Dream.DreamPuzzle)SceneFile.Get(drawing, "_notepadPuzzle"));
        ((Component)SceneFile.Get(drawing, "_navButton")).transform.localPosition = Vector3.down * 0.35f;
        for (int i = 0; i < 2; i++) SceneFile.Add(boiler, "frame" + i, typeof(SpriteRenderer));
    }
}
