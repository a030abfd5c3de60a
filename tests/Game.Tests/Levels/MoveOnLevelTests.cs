/*
 * Plays the chapter through its title, desk, polaroid, box, store and window panels and checks the
 * hand-on. Her items on the desk are dragged onto the tray's box panel. The polaroid goes to the
 * bottom shelf of the box before its flaps are swung shut. Each store customer is served by a tap
 * on their button, one second apart.
 */
using Levels.Minigames.Grid;
using Levels.MoveOn;
using UnityEngine;
using Xunit;

public class MoveOnLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ClearsHerDeskPacksThePolaroidServesTheShopThenHandsOn()
    {
        EnterChapter(Scenes.scene_moveon);
        TapWhenShown(Field<NavButton>(Reach<MoveOnLevelPanelTitle>(), "_nextButton"));
        var desk = Reach<MoveOnLevelPanelDesk>();
        Play(1f);
        var box = Field<Component>(Field<object>(desk, "_tray"), "_boxPanel");
        // Every one of her items is dropped at the same point, the box panel's world position.
        foreach (var item in Field<GridMinigameItem[]>(desk, "_herItems")) DragTo(item, box.transform.position);
        Play(2.5f);
        Tap(Field<Component>(desk, "_polaroid"));
        Play(4f);
        // After the polaroid's four-second pause, the desk itself is tapped, then the polaroid
        // panel once it has started.
        Tap(desk);
        Tap(Reach<MoveOnLevelPanelPolaroid>());
        var boxPanel = Reach<MoveOnLevelPanelBox>();
        DragTo(Field<Component>(boxPanel, "_polaroid"), Field<Component>(boxPanel, "_shelfBottom").transform.position);
        SwingBoxFlaps(boxPanel);
        TapWhenShown(Field<NavButton>(boxPanel, "_navButton"));
        var store = Reach<MoveOnLevelPanelStore>();
        // The long pause comes before the camera button is tapped; the customers follow three
        // seconds later.
        Play(6f);
        Tap(Field<Component>(store, "_cameraButton"));
        Play(3f);
        foreach (var customer in Field<MoveOnLevelPanelStoreCustomer[]>(store, "_customers"))
        {
            Tap(Field<Component>(customer, "_button"));
            Play(1f);
        }
        TapWhenShown(Field<NavButton>(Reach<MoveOnLevelPanelWindow>(), "_endLevelButton"));
        AssertHandedOn(Scenes.scene_moveon);
    }
}
