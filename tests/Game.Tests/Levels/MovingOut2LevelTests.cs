/*
 * Plays the chapter by packing his items into the tray's storage, room by room in a fixed order:
 * closet, shoes, kitchen, living room. It then passes the couch, closes the box and checks the
 * hand-on.
 */
using Levels.Minigames.Shelf;
using Levels.Moving.Out;
using UnityEngine;
using Xunit;

public class MovingOut2LevelTests : LevelPlaythroughTest
{
    [Fact]
    public void PacksHisThingsRoomByRoomClosesTheBoxThenHandsOn()
    {
        EnterChapter(Scenes.scene_movingout2);
        var level = Find<MovingOut2Level>();
        TapWhenShown(Field<NavButton>(Find<MovingOut2LevelPanelTitle>(), "_nextButton"));
        foreach (var room in new Levels.Moving.AbstractMovingLevelPanel[] { Find<MovingOut2LevelPanelCloset>(), Find<MovingOut2LevelPanelShoes>(), Find<MovingOut2LevelPanelKitchen>(), Find<MovingOut2LevelPanelLivingRoom>() })
        {
            Reach(room);
            Play(1f);
            // Each item goes to the same storage, which is looked up afresh from the scene's tray
            // for every item.
            foreach (var item in Field<ShelfMinigameItem[]>(room, "_hisItems")) Shelve(item, Field<Component>(Find<ShelfMinigameTray>(), "_storage"));
        }
        // Reach is called for the couch's start alone. The nav button is then found again by type.
        Reach<MovingOut2LevelPanelCouch>();
        TapWhenShown(Field<NavButton>(Find<MovingOut2LevelPanelCouch>(), "_navButton"));
        SwingBoxFlaps(Reach<MovingOut2LevelPanelBox>());

        TapWhenShown(Field<NavButton>(level, "_nextLevelButton"));
        AssertHandedOn(Scenes.scene_movingout2);
    }
}
