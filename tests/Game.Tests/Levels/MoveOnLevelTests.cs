using Levels.Minigames.Grid;
using Levels.MoveOn;
using UnityEngine;
using Xunit;

public class MoveOnLevelTests : LevelTest
{
    [Fact]
    public void ClearsHerDeskPacksThePolaroidServesTheShopThenHandsOn()
    {
        EnterChapter(Scenes.scene_moveon);
        TapWhenShown((NavButton)SceneFile.Get(AwaitPanel(Find<MoveOnLevelPanelTitle>()), "_nextButton"));
        var desk = AwaitPanel(Find<MoveOnLevelPanelDesk>());
        Play(1f);
        var box = (Component)SceneFile.Get(SceneFile.Get(desk, "_tray"), "_boxPanel");
        foreach (var item in (GridMinigameItem[])SceneFile.Get(desk, "_herItems")) Carry(item, box.transform.position);
        Play(2.5f);
        Tap((Component)SceneFile.Get(desk, "_polaroid"));
        Play(4f);
        Tap(desk);
        Tap(AwaitPanel(Find<MoveOnLevelPanelPolaroid>()));
        var boxPanel = AwaitPanel(Find<MoveOnLevelPanelBox>());
        Carry((Component)SceneFile.Get(boxPanel, "_polaroid"), ((Component)SceneFile.Get(boxPanel, "_shelfBottom")).transform.position);
        SwingBoxFlaps(boxPanel);
        TapWhenShown((NavButton)SceneFile.Get(boxPanel, "_navButton"));
        var store = AwaitPanel(Find<MoveOnLevelPanelStore>());
        Play(6f);
        Tap((Component)SceneFile.Get(store, "_cameraButton"));
        Play(3f);
        foreach (var customer in (MoveOnLevelPanelStoreCustomer[])SceneFile.Get(store, "_customers"))
        {
            Tap((Component)SceneFile.Get(customer, "_button"));
            Play(1f);
        }
        TapWhenShown((NavButton)SceneFile.Get(AwaitPanel(Find<MoveOnLevelPanelWindow>()), "_endLevelButton"));
        AssertHandedOn(Scenes.scene_moveon);
    }
}
