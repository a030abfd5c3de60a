/*
 * Plays the chapter, filling each room's grid along its top row from left to right, and then
 * checks what the save records for the kitchen panel. PlayThrough is public and static and returns
 * once the next chapter's loading screen is gone, so the save it leaves can be read afterwards.
 */
using System.Linq;
using Levels.Minigames.Grid;
using Levels.MovingIn3;
using UnityEngine;
using Xunit;

public class MovingIn3LevelTests : LevelPlaythroughTest
{
    [Fact]
    public void SettlesInRoomByRoomThenSavesTheRoomsWithHisThingsAdded()
    {
        PlayThrough();

        // Single throws unless exactly one panel has id 4 and that panel holds exactly one grid.
        var kitchen = PlayerData.Data.GetMovingPanelsData().Single(p => p.persistenceID == 4).grids.Single();
        Assert.Equal(40, kitchen.persistenceID);
        // The ids are sorted before comparing, so only the set 400 to 404 matters, not the saved
        // order.
        Assert.Equal(new[] { 400, 401, 402, 403, 404 }, kitchen.items.Select(i => i.persistenceID).OrderBy(i => i));
        // Cells (0, 0) and (1, 0) are the first two of row 0, which PlayThrough fills in tray
        // order.
        Assert.Contains(kitchen.items, i => i.persistenceID == 403 && i.position.x == 0 && i.position.y == 0);
        Assert.Contains(kitchen.items, i => i.persistenceID == 404 && i.position.x == 1 && i.position.y == 0);
    }

    /// <summary>Plays the chapter through, putting her things in each room's top row, left to right.</summary>
    public static void PlayThrough()
    {
        EnterChapter(Scenes.scene_movingin3);
        var level = Find<MovingIn3Level>();
        Tap(Reach<MovingIn3LevelPanelYear>());
        TapWhenShown(Field<NavButton>(Reach<MovingIn3LevelPanelIntro>(), "_nextButton"));
        SwingBoxFlaps(Reach<MovingIn3LevelPanelBox>());
        // Rooms are sorted by world x, so they are reached left to right.
        foreach (var room in Object.FindObjectsOfType<AbstractMovingIn3LevelItemsPanel>().OrderBy(p => p.transform.position.x))
        {
            Reach(room);
            Play(1f);
            var grid = room.GetComponentInChildren<GridMinigame>();
            var hers = Field<GridMinigameItem[]>(room, "_trayedItems");
            // Item i is dropped on cell (i, 0): the cell's offset added to the grid's world
            // position.
            for (int i = 0; i < hers.Length; i++) DragTo(hers[i], grid.transform.position + (Vector3)grid.GetCellPosition(i, 0));
        }
        TapWhenShown(Field<NavButton>(Reach<MovingIn3LevelPanelCouch>(), "_nextButton"));
        var scroller = Reach(Field<ContentScroller>(level, "_scroller"));
        // The scroller counts as done at 0.99.
        ScrollUntil(() => scroller.ScrollValue >= 0.99f);
        TapWhenShown(Field<NavButton>(level, "_levelEndButton"));
        AssertHandedOn(Scenes.scene_movingin3);
        PlayUntil(() => Find<LoadingScreen>() == null);
    }
}
