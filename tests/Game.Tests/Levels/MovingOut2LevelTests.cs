using Levels.Minigames.Shelf;
using Levels.Moving.Out;
using UnityEngine;
using Xunit;

public class MovingOut2LevelTests : LevelTest
{
    [Fact]
    public void PacksHisThingsRoomByRoomClosesTheBoxThenHandsOn()
    {
        var level = Open<MovingOut2Level>("movingout2");
        Press((NavButton)SceneFile.Get(Find<MovingOut2LevelPanelTitle>(), "_nextButton"));
        foreach (var room in new Levels.Moving.AbstractMovingLevelPanel[] { Find<MovingOut2LevelPanelCloset>(), Find<MovingOut2LevelPanelShoes>(), Find<MovingOut2LevelPanelKitchen>(), Find<MovingOut2LevelPanelLivingRoom>() })
        {
            AwaitPanel(room);
            Play(1f);
            var storage = (Component)SceneFile.Get(Find<ShelfMinigameTray>(), "_storage");
            foreach (var item in (ShelfMinigameItem[])SceneFile.Get(room, "_hisItems")) DragTo(item, storage.transform.position);
        }
        AwaitPanel(Find<MovingOut2LevelPanelCouch>());
        Press((NavButton)SceneFile.Get(Find<MovingOut2LevelPanelCouch>(), "_navButton"));
        var box = (Puzzles.Box.BoxPuzzle)SceneFile.Get(AwaitPanel(Find<MovingOut2LevelPanelBox>()), "_boxPuzzle");
        DragBy((Component)SceneFile.Get(box, "_right"), new Vector2(375f, 0f));
        DragBy((Component)SceneFile.Get(box, "_left"), new Vector2(-375f, 0f));
        Until(() => box.IsSolved);

        Press((NavButton)SceneFile.Get(level, "_nextLevelButton"));
        AssertHandedOn();
    }
}
