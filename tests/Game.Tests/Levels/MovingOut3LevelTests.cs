using System.Linq;
using Levels.Minigames.Grid;
using Levels.MovingOut3;
using UnityEngine;
using Xunit;

public class MovingOut3LevelTests : LevelTest
{
    [Fact]
    public void FindsTheRoomsAsMovingInLeftThemPacksHisThingsThenHandsOn()
    {
        MovingIn3LevelTests.PlayThrough();
        EnterChapter(Scenes.scene_movingout3);
        var level = Find<MovingOut3Level>();
        var kitchen = Find<MovingOut3LevelPanelKitchen>();
        var grid = kitchen.GetComponentInChildren<GridMinigame>();
        Assert.Equal(5, grid.ItemCount);
        Assert.Equal("hers4", grid.GridItems[1, 0].name);

        TapWhenShown((NavButton)SceneFile.Get(AwaitPanel(Find<MovingOut3LevelPanelTitle>()), "_nextButton"));
        var box = (Component)SceneFile.Get(Find<MovingOut3LevelBoxTray>(), "_boxPanel");
        foreach (var room in Object.FindObjectsOfType<AbstractMovingOut3LevelItemsPanel>().OrderBy(p => p.transform.position.x))
        {
            AwaitPanel(room);
            Play(1f);
            Carry(room.GetComponentsInChildren<GridMinigameItem>().First(i => i.name.StartsWith("his")), box.transform.position);
            TapWhenShown(level.NextButton);
        }
        var map = AwaitPanel(Find<MovingOut3LevelPanelMap>());
        Carry((Component)SceneFile.Get(map, "_map"), ((Component)SceneFile.Get(map, "_gridBottom")).transform.position);
        SwingBoxFlaps(AwaitPanel(Find<MovingOut3LevelPanelBox>()));
        TapWhenShown((NavButton)SceneFile.Get(AwaitPanel(Find<MovingOut3LevelPanelCouch>()), "_nextButton"));

        TapWhenShown((NavButton)SceneFile.Get(level, "_levelEndButton"));
        AssertHandedOn(Scenes.scene_movingout3);
    }
}
