// Stand-in for the scene file of the second Moving In chapter (Unity engine's scene data): the year card
// (any touch ends it, so it comes first), the intro, the box, the rooms, the couch and the outro, side
// by side at the top of the scene; each room furnished with her things in the tray; the end button shown.
using Levels.MovingIn3;
using UnityEngine;

public static class MovingIn3Scene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<MovingIn3Level>(roots);
        SceneFile.Add(level, "Tray", typeof(Levels.Minigames.Grid.GridMinigameTray));
        var nodes = LevelScenes.TopLevelSequence(level, typeof(MovingIn3LevelPanelYear), typeof(MovingIn3LevelPanelIntro),
            typeof(MovingIn3LevelPanelBox), typeof(MovingIn3LevelPanelShoes), typeof(MovingIn3LevelPanelKitchen),
            typeof(MovingIn3LevelPanelBathroom), typeof(MovingIn3LevelPanelLivingRoom), typeof(MovingIn3LevelPanelCouch),
            typeof(ContentScroller));
        for (int room = 3; room <= 6; room++)
        {
            var panel = nodes[room].GetComponent<AbstractMovingIn3LevelItemsPanel>();
            LevelScenes.FurnishRoom(panel, room, (Levels.Minigames.Grid.GridMinigameItem[])SceneFile.Get(panel, "_trayedItems"));
        }
        PuzzleScenes.Point(level, "_outro", nodes[8].GetComponent<ContentNode>());
        PuzzleScenes.Point(level, "_scroller", nodes[8].GetComponent<ContentScroller>());
        SceneFile.Set(SceneFile.Get(level, "_levelEndButton"), "_state", NavButtonState.Visible);
    }
}
