// Stand-in for the scene file of the End chapter (Unity engine's scene data): its panels side by side
// (make art below the polaroids, the store below that),
// each panel's script on its node (the year card, the polaroids on their canvas, the make-art node with its
// dream beside it (the node is hidden till its turn, the dream takes strokes all along), the
// online store down the make-art scroller, the desk to clear, the box, the art show, the new boy); the
// store's button shown, the box's button the level's clear-desk button; the things touched on colliders;
// her saved butterfly hanging in the art show.
using Levels.End;
using Levels.Minigames.Shelf;
using Puzzles.Dream;
using UnityEngine;

public static class EndLevelScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<EndLevel>(roots);
        Node(level, "_nodeYearCard", SceneFile.Get(level, "_nodeYearCard"), 0f, 0f);
        Node(level, "_nodeTitleCard", SceneFile.Get(level, "_nodeTitleCard"), 1f, 0f);
        var polaroids = (EndLevelPanelPolaroids)Node(level, "_nodePolaroids", SceneFile.Get(level, "_puzzlePolaroids"), 2f, 0f);
        var canvas = SceneFile.Add(polaroids, "Canvas", typeof(Canvas)).GetComponent<Canvas>();
        canvas.renderMode = RenderMode.WorldSpace;
        canvas.transform.localScale = Vector3.one * 0.001f;
        foreach (Component photo in (Component[])SceneFile.Get(polaroids, "_puzzles")) photo.transform.SetParent(canvas.transform, false);

        var makeArt = Node(level, "_nodeMakeArt", SceneFile.Get(level, "_nodeMakeArt"), 2f, -1.2f);
        var dream = (DreamPuzzle)SceneFile.Get(level, "_puzzleMakeArt");
        dream.transform.position = makeArt.transform.position;
        PuzzleScenes.Dream(dream);
        ((Component)SceneFile.Get(level, "_cameraRegionMakeArtZoom")).transform.position = dream.transform.position;
        var store = Node(level, "_nodeOnlineStore", SceneFile.Get(level, "_nodeOnlineStore"), 2f, -2.4f);
        var scroller = (ContentScroller)SceneFile.Get(level, "_scrollerToOnlineStore");
        PuzzleScenes.Point(scroller, "_startRegion", SceneFile.Get(makeArt, "_cameraRegion"));
        ((Component)SceneFile.Get(scroller, "_endRegion")).transform.position = store.transform.position;
        var storeButton = (NavButton)SceneFile.Get(level, "_buttonOnlineStore");
        storeButton.transform.SetParent(store.transform, false);
        SceneFile.Set(storeButton, "_state", NavButtonState.Visible);

        var desk = (EndLevelPanelClearDesk)Node(level, "_nodeClearDesk", SceneFile.Get(level, "_puzzleClearDesk"), 4f, 0f);
        foreach (var region in new[] { "_cameraRegionClearDeskPolaroid", "_cameraRegionClearDeskFlorence" }) ((Component)SceneFile.Get(level, region)).transform.position = desk.transform.position;
        foreach (var item in (ShelfMinigameItem[])SceneFile.Get(desk, "_herItems")) SceneFile.Add(item, "picture", typeof(SpriteRenderer));

        var box = (EndLevelPanelBox)SceneFile.Get(level, "_puzzleClearDeskBox");
        box.transform.position = new Vector3(5f, 0f, 0f);
        ((Component)SceneFile.Get(level, "_cameraRegionClearDeskBox")).transform.position = box.transform.position;
        LevelScenes.PlaceShelf((ShelfMinigame)SceneFile.Get(box, "_shelfTop"), 0.25f);
        LevelScenes.PlaceShelf((ShelfMinigame)SceneFile.Get(box, "_shelfBottom"), -0.25f);
        var puzzle = SceneFile.Get(box, "_boxPuzzle");
        PuzzleScenes.Point(box, "_flapLeft", SceneFile.Get(puzzle, "_left"));
        PuzzleScenes.Point(box, "_flapRight", SceneFile.Get(puzzle, "_right"));
        PuzzleScenes.Point(box, "_navButton", SceneFile.Get(level, "_buttonClearDesk"));

        var show = (EndLevelPanelArtShow)Node(level, "_nodeArtShow", SceneFile.Get(level, "_puzzleArtShow"), 6f, 0f);
        var frames = (EndLevelPanelArtShowFrame[])SceneFile.Get(show, "_frames");
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i].transform.localPosition = new Vector3(0.3f * i, 0f, 0f);
            ((Component)SceneFile.Get(frames[i], "_button")).gameObject.AddComponent<BoxCollider2D>();
        }
        SceneFile.Set(show, "_zoomDistance", 1f);
        SceneFile.Add(show, "butterfly", typeof(MeshRenderer), typeof(SavedTexture));
        Node(level, "_nodeNewBoy", SceneFile.Get(level, "_puzzleNewBoy"), 7f, 0f);
    }

    // The panel's script sits on the level's node for it, a panel's width along.
    private static Component Node(EndLevel level, string field, object panel, float x, float y)
    {
        var script = (Component)panel;
        script.transform.position = new Vector3(x, y, 0f);
        var node = script.GetComponent<ContentNode>() ?? script.gameObject.AddComponent<ContentNode>();
        if (SceneFile.Get(level, field) is ContentNode) PuzzleScenes.Point(level, field, node);
        return script;
    }
}
