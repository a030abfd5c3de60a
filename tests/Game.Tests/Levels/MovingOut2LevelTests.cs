using Levels.Minigames.Shelf;
using Levels.Moving.Out;
using UnityEngine;
using Xunit;

public class MovingOut2LevelTests : LevelTest
{
    [Fact]
    public void PacksHisThingsRoomByRoomClosesTheBoxThenHandsOn()
    {
        EnterChapter(Scenes.scene_movingout2);
        var level = Find<MovingOut2Level>();
        TapWhenShown((NavButton)SceneFile.Get(Find<MovingOut2LevelPanelTitle>(), "_nextButton"));
        foreach (var room in new Levels.Moving.AbstractMovingLevelPanel[] { Find<MovingOut2LevelPanelCloset>(), Find<MovingOut2LevelPanelShoes>(), Find<MovingOut2LevelPanelKitchen>(), Find<MovingOut2LevelPanelLivingRoom>() })
        {
            AwaitPanel(room);
            Play(1f);
            foreach (var item in (ShelfMinigameItem[])SceneFile.Get(room, "_hisItems")) Shelve(item, (Component)SceneFile.Get(Find<ShelfMinigameTray>(), "_storage"));
        }
        AwaitPanel(Find<MovingOut2LevelPanelCouch>());
        TapWhenShown((NavButton)SceneFile.Get(Find<MovingOut2LevelPanelCouch>(), "_navButton"));
        SwingBoxFlaps(AwaitPanel(Find<MovingOut2LevelPanelBox>()));

        TapWhenShown((NavButton)SceneFile.Get(level, "_nextLevelButton"));
        AssertHandedOn(Scenes.scene_movingout2);
    }
}
