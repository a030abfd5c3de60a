/*
 * Checks that the chapter opens with the rooms as MovingIn3LevelTests.PlayThrough left them in the
 * save, then plays it. One of his items per room goes into the box, the map goes onto the bottom
 * grid, the box is closed and the hand-on is checked.
 */
using System.Linq;
using Levels.Minigames.Grid;
using Levels.MovingOut3;
using UnityEngine;
using Xunit;

public class MovingOut3LevelTests : LevelPlaythroughTest
{
    [Fact]
    public void FindsTheRoomsAsMovingInLeftThemPacksHisThingsThenHandsOn()
    {
        // The earlier chapter is played first so that the save holds the room grids this chapter
        // starts from.
        MovingIn3LevelTests.PlayThrough();
        EnterChapter(Scenes.scene_movingout3);
        var level = Find<MovingOut3Level>();
        var kitchen = Find<MovingOut3LevelPanelKitchen>();
        var grid = kitchen.GetComponentInChildren<GridMinigame>();
        Assert.Equal(5, grid.ItemCount);
        // The kitchen grid must hold five items, and the one at cell (1, 0) must be named "hers4".
        Assert.Equal("hers4", grid.GridItems[1, 0].name);

        TapWhenShown(Field<NavButton>(Reach<MovingOut3LevelPanelTitle>(), "_nextButton"));
        var box = Field<Component>(Find<MovingOut3LevelBoxTray>(), "_boxPanel");
        foreach (var room in Object.FindObjectsOfType<AbstractMovingOut3LevelItemsPanel>().OrderBy(p => p.transform.position.x))
        {
            Reach(room);
            Play(1f);
            // Per room, only the first child item whose name starts with "his" is packed before
            // the level's next button is pressed.
            DragTo(room.GetComponentsInChildren<GridMinigameItem>().First(i => i.name.StartsWith("his")), box.transform.position);
            TapWhenShown(level.NextButton);
        }
        var map = Reach<MovingOut3LevelPanelMap>();
        DragTo(Field<Component>(map, "_map"), Field<Component>(map, "_gridBottom").transform.position);
        SwingBoxFlaps(Reach<MovingOut3LevelPanelBox>());
        TapWhenShown(Field<NavButton>(Reach<MovingOut3LevelPanelCouch>(), "_nextButton"));

        TapWhenShown(Field<NavButton>(level, "_levelEndButton"));
        AssertHandedOn(Scenes.scene_movingout3);
    }
}
