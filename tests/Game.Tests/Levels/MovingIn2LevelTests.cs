using System.Linq;
using Levels.Minigames.Shelf;
using Levels.Moving.In;
using UnityEngine;
using Xunit;

public class MovingIn2LevelTests : LevelTest
{
    [Fact]
    public void UnpacksIntoEachRoomThenHandsOn()
    {
        EnterChapter(Scenes.scene_movingin2);
        var level = Find<MovingIn2Level>();
        Tap(AwaitPanel(Find<MovingIn2LevelPanelYear>()));
        SwingBoxFlaps(AwaitPanel(Find<MovingIn2LevelPanelTitle>()));
        Unpack(Find<MovingIn2LevelPanelCloset>(), (ShelfMinigame)SceneFile.Get(Find<MovingIn2LevelPanelCloset>(), "_pole"));
        var rows = (ShelfMinigame[])SceneFile.Get(Find<MovingIn2LevelPanelShoes>(), "_rows");
        Unpack(Find<MovingIn2LevelPanelShoes>(), rows[0], rows[0], rows[0], rows[1], rows[1], rows[1]);
        Unpack(Find<MovingIn2LevelPanelKitchen>(), ((ShelfMinigame[])SceneFile.Get(Find<MovingIn2LevelPanelKitchen>(), "_kitchenShelves"))[0]);
        var bathroom = Find<MovingIn2LevelPanelBathroom>();
        var cup = (ShelfMinigame)SceneFile.Get(bathroom, "_cup");
        Unpack(bathroom, cup, bathroom.GetComponentsInChildren<ShelfMinigame>().First(s => s != cup));
        Unpack(Find<MovingIn2LevelPanelLivingRoom>());
        var map = AwaitPanel(Find<MovingIn2LevelPanelMap>());
        Shelve((ShelfMinigameItem)SceneFile.Get(map, "_map"), (ShelfMinigame)SceneFile.Get(map, "_shelfBottom"));
        TapWhenShown((NavButton)SceneFile.Get(AwaitPanel(Find<MovingIn2LevelPanelCouch>()), "_navButton"));
        var strip = AwaitPanel((StripScroller)SceneFile.Get(level, "_stripScroller"));
        ScrollUntil(() => strip.NormalizedScrollValue >= 0.99f);
        TapWhenShown((NavButton)SceneFile.Get(level, "_navButton"));
        AssertHandedOn(Scenes.scene_movingin2);
    }

    // Puts each item waiting in the room's tray on the shelves given, in turn (the last shelf takes the rest; none: the storage).
    private static void Unpack(Levels.Moving.AbstractMovingLevelItemPanel room, params Component[] shelves)
    {
        AwaitPanel(room);
        Play(1f);
        var items = (ShelfMinigameItem[])SceneFile.Get(room, "_trayedItems");
        if (shelves.Length == 0) shelves = new[] { (Component)SceneFile.Get(Find<ShelfMinigameTray>(), "_storage") };
        for (int i = 0; i < items.Length; i++) Shelve(items[i], shelves[System.Math.Min(i, shelves.Length - 1)]);
    }
}
