// Stand-in for the scene file of the Moving In chapter (Unity engine's scene data): the year card
// (any touch ends it, so it comes first), the box, the rooms, the map thrown in the bin (last of the
// rooms: its bin's shelf goes away while still holding the finger that dropped the map, and would
// take the next thing dragged), the couch and the outro strip, side by side in the content sequence;
// the shelves laid out above the floor, the shoes the shoe rows take; the end button shown.
using System.Linq;
using Levels.Minigames.Shelf;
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
        foreach (var shelf in level.GetComponentsInChildren<ShelfMinigame>(true)) LevelScenes.PlaceShelf(shelf, 0.25f);
        var map = nodes[7].GetComponent<MovingIn2LevelPanelMap>();
        LevelScenes.PlaceShelf((ShelfMinigame)SceneFile.Get(map, "_shelfBottom"), -0.3f);

        // Three pairs of shoes for each of the two rows wait side by side in the tray.
        var shoes = nodes[3].GetComponent<MovingIn2LevelPanelShoes>();
        LevelScenes.PlaceShelf(((ShelfMinigame[])SceneFile.Get(shoes, "_rows"))[1], -0.1f);
        SceneFile.Set(shoes, "_trayedItems", ((ShelfMinigameItem[])SceneFile.Get(shoes, "_trayedItems"))
            .Concat(Enumerable.Range(2, 4).Select(i => SceneFile.Add(shoes, "shoes" + i, typeof(ShelfMinigameItem)).GetComponent<ShelfMinigameItem>())).ToArray());
        SceneFile.Set(shoes, "_traySlots", 6);

        PuzzleScenes.Point(level, "_finalPanel", nodes[7].GetComponent<ContentNode>());
        PuzzleScenes.Point(level, "_outro", nodes[9].GetComponent<ContentNode>());
        PuzzleScenes.Point(level, "_stripScroller", nodes[9].GetComponent<StripScroller>());
        SceneFile.Set(SceneFile.Get(level, "_navButton"), "_state", NavButtonState.Visible);
    }
}
