/*
 * Plays the chapter by unpacking each room's trayed items onto chosen shelves, then shelving the
 * map, passing the couch and scrolling the strip to its end before checking the hand-on. Unpack
 * waits for a room's panel to start, then shelves its items in array order, and the last shelf it
 * is given takes any surplus.
 */
using System.Linq;
using Levels.Minigames.Shelf;
using Levels.Moving.In;
using UnityEngine;
using Xunit;

public class MovingIn2LevelTests : LevelPlaythroughTest
{
    [Fact]
    public void UnpacksIntoEachRoomThenHandsOn()
    {
        EnterChapter(Scenes.scene_movingin2);
        var level = Find<MovingIn2Level>();
        Tap(Reach<MovingIn2LevelPanelYear>());
        SwingBoxFlaps(Reach<MovingIn2LevelPanelTitle>());
        Unpack(Find<MovingIn2LevelPanelCloset>(), Field<ShelfMinigame>(Find<MovingIn2LevelPanelCloset>(), "_pole"));
        var rows = Field<ShelfMinigame[]>(Find<MovingIn2LevelPanelShoes>(), "_rows");
        // Items 0 to 2 go to row 0 and every item from 3 on to row 1, since the last shelf listed
        // takes the rest.
        Unpack(Find<MovingIn2LevelPanelShoes>(), rows[0], rows[0], rows[0], rows[1], rows[1], rows[1]);
        Unpack(Find<MovingIn2LevelPanelKitchen>(), Field<ShelfMinigame[]>(Find<MovingIn2LevelPanelKitchen>(), "_kitchenShelves")[0]);
        var bathroom = Find<MovingIn2LevelPanelBathroom>();
        var cup = Field<ShelfMinigame>(bathroom, "_cup");
        // The cup is listed first, so item 0 goes to it and every later item to the first other
        // shelf found under the bathroom.
        Unpack(bathroom, cup, bathroom.GetComponentsInChildren<ShelfMinigame>().First(s => s != cup));
        // No shelves are given, so every living room item goes to the tray's storage.
        Unpack(Find<MovingIn2LevelPanelLivingRoom>());
        var map = Reach<MovingIn2LevelPanelMap>();
        Shelve(Field<ShelfMinigameItem>(map, "_map"), Field<ShelfMinigame>(map, "_shelfBottom"));
        TapWhenShown(Field<NavButton>(Reach<MovingIn2LevelPanelCouch>(), "_navButton"));
        var strip = Reach(Field<StripScroller>(level, "_stripScroller"));
        // The strip counts as scrolled through at 0.99, not exactly 1.
        ScrollUntil(() => strip.NormalizedScrollValue >= 0.99f);
        TapWhenShown(Field<NavButton>(level, "_navButton"));
        AssertHandedOn(Scenes.scene_movingin2);
    }

    // Puts each item waiting in the room's tray on the shelves given, in turn (the last shelf takes the rest; none: the storage).
    private static void Unpack(Levels.Moving.AbstractMovingLevelItemPanel room, params Component[] shelves)
    {
        Reach(room);
        Play(1f);
        var items = Field<ShelfMinigameItem[]>(room, "_trayedItems");
        // With no shelves passed, the tray's storage becomes the only target.
        if (shelves.Length == 0) shelves = new[] { Field<Component>(Find<ShelfMinigameTray>(), "_storage") };
        // Item i goes to shelves[i] until the list runs out. For example, with 2 shelves and 4
        // items, items 0 and 1 go to shelves 0 and 1, and items 2 and 3 also go to shelf 1. An
        // empty item array shelves nothing.
        for (int i = 0; i < items.Length; i++) Shelve(items[i], shelves[System.Math.Min(i, shelves.Length - 1)]);
    }
}
