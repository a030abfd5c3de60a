// Stand-in for the scene file of the Moving In chapter (Unity engine's scene data): the year card
// (any touch ends it, so it comes first), the box with its two flaps, the rooms, the map thrown in the
// bin (last of the rooms: its bin's shelf goes away while still holding the finger that dropped the map,
// and would take the next thing dragged), the couch and the outro strip, side by side in the content
// sequence; the shelves laid out above the floor, the things a tenth of a unit wide (touched on a box
// that size), the shoes the shoe rows take, the closet's clothes that turn as they hang, the bathroom's
// toothbrush that only its cup (the shelf "bathroom") takes and a shelf for the other thing; the strip
// running a unit and a bit down from the outro, the end button at its end.
using System.Linq;
using Levels.Minigames.Shelf;
using Levels.Moving;
using Levels.Moving.In;
using UnityEngine;

public static class MovingIn2Scene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<MovingIn2Level>(roots);
        var nodes = SceneFile.Sequence(ChapterScene.NewSequence(level),
            typeof(MovingIn2LevelPanelYear), typeof(MovingIn2LevelPanelTitle), typeof(MovingIn2LevelPanelCloset),
            typeof(MovingIn2LevelPanelShoes), typeof(MovingIn2LevelPanelKitchen), typeof(MovingIn2LevelPanelBathroom),
            typeof(MovingIn2LevelPanelLivingRoom), typeof(MovingIn2LevelPanelMap), typeof(MovingIn2LevelPanelCouch),
            typeof(StripScroller));
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.localPosition = new Vector3(i, 0f, 0f);
        LevelScenes.PlaceBoxFlaps((Puzzles.Box.BoxPuzzle)SceneFile.Get(nodes[1].GetComponent<MovingIn2LevelPanelTitle>(), "_boxPuzzle"));

        // Her clothes turn to hang on the pole; the toothbrush goes in its cup, the other thing on the shelf below.
        var closet = nodes[2].GetComponent<MovingIn2LevelPanelCloset>();
        PuzzleScenes.Point(closet, "_trayedItems", Enumerable.Range(0, 2).Select(i =>
            SceneFile.Add(closet, "clothes" + i, typeof(ShelfMinigameItem), typeof(MovingLevelItemClothes)).GetComponent<ShelfMinigameItem>()).ToArray());
        var bathroom = nodes[5].GetComponent<MovingIn2LevelPanelBathroom>();
        SceneFile.Set(SceneFile.Get(bathroom, "_cup"), "_shelfID", "bathroom");
        var toothbrush = SceneFile.Add(bathroom, "toothbrush", typeof(ShelfMinigameItem), typeof(MovingLevelItemToothbrush)).GetComponent<ShelfMinigameItem>();
        SceneFile.Set(toothbrush, "_validShelfIDs", new[] { "bathroom" });
        var trayed = (ShelfMinigameItem[])SceneFile.Get(bathroom, "_trayedItems");
        PuzzleScenes.Point(bathroom, "_trayedItems", new[] { toothbrush, trayed[1] });

        foreach (var shelf in level.GetComponentsInChildren<ShelfMinigame>(true)) LevelScenes.PlaceShelf(shelf, 0.25f);
        LevelScenes.PlaceShelf(SceneFile.Add(bathroom, "shelf", typeof(ShelfMinigame)).GetComponent<ShelfMinigame>(), -0.1f);
        var map = nodes[7].GetComponent<MovingIn2LevelPanelMap>();
        LevelScenes.PlaceShelf((ShelfMinigame)SceneFile.Get(map, "_shelfBottom"), -0.3f);

        // Three pairs of shoes for each of the two rows wait side by side in the tray.
        var shoes = nodes[3].GetComponent<MovingIn2LevelPanelShoes>();
        LevelScenes.PlaceShelf(((ShelfMinigame[])SceneFile.Get(shoes, "_rows"))[1], -0.1f);
        SceneFile.Set(shoes, "_trayedItems", ((ShelfMinigameItem[])SceneFile.Get(shoes, "_trayedItems"))
            .Concat(Enumerable.Range(2, 4).Select(i => SceneFile.Add(shoes, "shoes" + i, typeof(ShelfMinigameItem)).GetComponent<ShelfMinigameItem>())).ToArray());
        SceneFile.Set(shoes, "_traySlots", 6);
        foreach (var item in level.GetComponentsInChildren<ShelfMinigameItem>(true)) item.GetComponent<BoxCollider2D>().size = Vector2.one * 0.1f;

        PuzzleScenes.Point(level, "_finalPanel", nodes[7].GetComponent<ContentNode>());
        PuzzleScenes.Point(level, "_outro", nodes[9].GetComponent<ContentNode>());
        var strip = nodes[9].GetComponent<StripScroller>();
        PuzzleScenes.Point(level, "_stripScroller", strip);
        var end = SceneFile.Add(strip, "end", typeof(ContentNode));
        end.transform.localPosition = new Vector3(0f, -1.2f, 0f);
        PuzzleScenes.Point(strip, "_nodes", new ContentNode[0]);
        PuzzleScenes.Point(strip, "_startMaxNode", end.GetComponent<ContentNode>());
        PuzzleScenes.Point(strip, "_endNode", null);
        var button = (NavButton)SceneFile.Get(level, "_navButton");
        button.transform.SetParent(end.transform, false);
        button.transform.localPosition = new Vector3(0f, -0.35f, 0f);
        SceneFile.Set(button, "_state", NavButtonState.Visible);
    }
}
