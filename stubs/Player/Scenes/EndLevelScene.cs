// Stand-in for the scene file of the End chapter (Unity engine's scene data): its panels side by side,
// a unit apart, each panel's own node the one the level moves on (the level runs them itself, without
// a sequence): the year card, the title card with its button, the polaroids (photos rising over the view
// from their dots), the painting (zoomed in on) with its button and, scrolled down to below it, the
// online store (its items, sales counter and graph growing as the camera comes down) with its button;
// the desk (her things a tenth of a unit wide, touched on a box that size, under the polaroid) cleared
// into the tray, the big polaroid, Florence and the box with its two flaps, whose button is the level's
// clear-desk button; the art show, its camera button at the foot of the view, its frames side by side,
// the camera zooming out to a designer distance at the end, its end button below the last frame; the new
// boy's jigsaw.
using System.Linq;
using Levels.End;
using Levels.Minigames.Shelf;
using Puzzles.Box;
using Puzzles.Jigsaw;
using UnityEngine;

public static class EndLevelScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<EndLevel>(roots);
        Place(level, "_nodeYearCard", 0f);
        Place(level, "_nodeTitleCard", 1f);
        Button(level, "_buttonToPolaroids", 1f);
        // The photos on the polaroids' canvas: each pinned by its dot, on the photo that rises over the
        // view when the dot is tapped (shaken by the finger there).
        var polaroids = Node(level, "_nodePolaroids", Place(level, "_puzzlePolaroids", 2f));
        var canvas = Canvas(polaroids);
        PuzzleScenes.Point(polaroids, "_puzzles", new[] { new Vector2(-120f, 150f), new Vector2(120f, -150f) }
            .Select((dot, i) => PuzzleScenes.Photo(canvas, "photo" + i, dot)).ToArray());

        Place(level, "_nodeMakeArt", 2f, -1.2f);
        PuzzleScenes.Dream((Puzzles.Dream.DreamPuzzle)Place(level, "_puzzleMakeArt", 2f, -1.2f));
        Place(level, "_cameraRegionMakeArtZoom", 2f, -1.2f);
        Button(level, "_buttonMakeArt", 2f, -1.2f);
        var store = Place(level, "_nodeOnlineStore", 2f, -2.4f);
        SceneFile.Add(store, "items", typeof(EndLevelStoreItemScrollBehaviour));
        SceneFile.Set(SceneFile.Add(store, "sales", typeof(EndLevelNumberScroller)).GetComponent<EndLevelNumberScroller>(), "_maxValue", 999);
        SceneFile.Add(store, "graph", typeof(EndLevelGraphScrollBehaviour));
        var storeEnd = Place(level, "_cameraRegionOnlineStoreEnd", 2f, -3.6f);
        var scroller = (ContentScroller)SceneFile.Get(level, "_scrollerToOnlineStore");
        PuzzleScenes.Point(scroller, "_startRegion", ((ContentNode)SceneFile.Get(level, "_nodeMakeArt")).CameraRegionComponent);
        PuzzleScenes.Point(scroller, "_endRegion", storeEnd);
        SceneFile.Set(Button(level, "_buttonOnlineStore", 2f, -3.6f), "_state", NavButtonState.Visible);

        var desk = Node(level, "_nodeClearDesk", Place(level, "_puzzleClearDesk", 3f));
        var herItems = (ShelfMinigameItem[])SceneFile.Get(desk, "_herItems");
        for (int i = 0; i < herItems.Length; i++) herItems[i].transform.localPosition = new Vector3(0.15f * i - 0.1f, 0.1f, 0f);
        var deskPolaroid = (Component)SceneFile.Get(desk, "_polaroid");
        deskPolaroid.transform.localPosition = new Vector3(0f, 0.3f, 0f);
        deskPolaroid.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.15f;
        Place(level, "_cameraRegionClearDeskPolaroid", 4f);
        Place(level, "_cameraRegionClearDeskFlorence", 5f);
        var box = (EndLevelPanelBox)Place(level, "_puzzleClearDeskBox", 6f);
        Place(level, "_cameraRegionClearDeskBox", 6f);
        var puzzle = (BoxPuzzle)SceneFile.Get(box, "_boxPuzzle");
        PuzzleScenes.Point(box, "_flapLeft", (Component)SceneFile.Get(puzzle, "_left"));
        PuzzleScenes.Point(box, "_flapRight", (Component)SceneFile.Get(puzzle, "_right"));
        LevelScenes.PlaceBoxFlaps(puzzle);
        PuzzleScenes.Point(box, "_navButton", Button(level, "_buttonClearDesk", 6f));
        foreach (var (field, y) in new[] { ("_shelfTop", 0.1f), ("_shelfBottom", -0.2f) })
        {
            var shelf = (ShelfMinigame)SceneFile.Get(box, field);
            shelf.transform.localPosition = new Vector3(-0.25f, y, 0f);
            shelf.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.2f);
            shelf.GetComponent<BoxCollider2D>().offset = new Vector2(0.25f, 0f);
        }
        ((Component)SceneFile.Get(box, "_polaroid")).transform.localPosition = new Vector3(0f, 0.35f, 0f);
        foreach (var item in level.GetComponentsInChildren<ShelfMinigameItem>(true)) item.GetComponent<BoxCollider2D>().size = Vector2.one * 0.1f;

        var show = Node(level, "_nodeArtShow", Place(level, "_puzzleArtShow", 7f));
        var frames = (EndLevelPanelArtShowFrame[])SceneFile.Get(show, "_frames");
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i].transform.localPosition = new Vector3(0.6f * i, 0f, 0f);
            ((Component)SceneFile.Get(frames[i], "_button")).gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.3f;
        }
        SceneFile.Set(show, "_zoomDistance", 1.5f);
        var cameraButton = (Component)SceneFile.Get(show, "_cameraButton");
        cameraButton.transform.SetParent(Canvas(show).transform, false);
        cameraButton.transform.localPosition = new Vector3(0f, -350f, 0f);
        ((Component)SceneFile.Get(show, "_endButton")).transform.localPosition = new Vector3(0.6f * (frames.Length - 1), -0.4f, 0f);

        var boy = Node(level, "_nodeNewBoy", Place(level, "_puzzleNewBoy", 8f));
        var jigsaw = (JigsawPuzzle)SceneFile.Get(boy, "_jigsaw");
        PuzzleScenes.Jigsaw(jigsaw, 0.1f);
        jigsaw.PushPieces(0.1f);
    }

    // A world-space canvas on the panel (a thousand canvas pixels a unit).
    private static Canvas Canvas(Component panel)
    {
        var canvas = SceneFile.Add(panel, "canvas", typeof(Canvas)).GetComponent<Canvas>();
        canvas.renderMode = RenderMode.WorldSpace;
        canvas.transform.localScale = Vector3.one * 0.001f;
        return canvas;
    }

    private static Component Place(Component level, string field, float x, float y = 0f)
    {
        var part = (Component)SceneFile.Get(level, field);
        part.transform.localPosition = new Vector3(x, y, 0f);
        return part;
    }

    // The level's node for the panel is the panel's own.
    private static Component Node(Component level, string field, Component panel)
    {
        PuzzleScenes.Point(level, field, panel.GetComponent<ContentNode>());
        return panel;
    }

    private static NavButton Button(Component level, string field, float x, float y = 0f)
    {
        var button = (NavButton)Place(level, field, x, y);
        button.transform.localPosition += Vector3.down * 0.35f;
        return button;
    }
}
