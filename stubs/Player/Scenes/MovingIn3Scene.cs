// Stand-in for the scene file of the second Moving In chapter (Unity engine's scene data): the year card
// (any touch ends it, so it comes first), the intro, the box with its two flaps, the rooms, the couch and
// the outro, side by side at the top of the scene; each room furnished with her things in the tray, each
// thing showing its placed look once it stands in the room's grid and the other look elsewhere; the
// outro scrolling a unit and a bit down from its region, the end button at its end.
using Levels.Minigames.Grid;
using Levels.Moving;
using Levels.MovingIn3;
using UnityEngine;

public static class MovingIn3Scene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<MovingIn3Level>(roots);
        SceneFile.Add(level, "Tray", typeof(GridMinigameTray));
        var nodes = LevelScenes.TopLevelSequence(level, typeof(MovingIn3LevelPanelYear), typeof(MovingIn3LevelPanelIntro),
            typeof(MovingIn3LevelPanelBox), typeof(MovingIn3LevelPanelShoes), typeof(MovingIn3LevelPanelKitchen),
            typeof(MovingIn3LevelPanelBathroom), typeof(MovingIn3LevelPanelLivingRoom), typeof(MovingIn3LevelPanelCouch),
            typeof(ContentScroller));
        LevelScenes.PlaceBoxFlaps((Puzzles.Box.BoxPuzzle)SceneFile.Get(nodes[2].GetComponent<MovingIn3LevelPanelBox>(), "_boxPuzzle"));
        for (int room = 3; room <= 6; room++)
        {
            var panel = nodes[room].GetComponent<AbstractMovingIn3LevelItemsPanel>();
            LevelScenes.FurnishRoom(panel, room, (GridMinigameItem[])SceneFile.Get(panel, "_trayedItems"));
            foreach (var thing in panel.GetComponentsInChildren<GridMinigameItem>(true))
            {
                var switcher = thing.gameObject.AddComponent<MovingLevelItemStateSwitcher>();
                SceneFile.Set(switcher, "_placed", SceneFile.Add(thing, "placed", typeof(SpriteRenderer)));
                SceneFile.Set(switcher, "_other", SceneFile.Add(thing, "other", typeof(SpriteRenderer)));
            }
        }
        PuzzleScenes.Point(level, "_outro", nodes[8].GetComponent<ContentNode>());
        var scroller = nodes[8].GetComponent<ContentScroller>();
        PuzzleScenes.Point(level, "_scroller", scroller);
        var end = ChapterScene.Scroller(scroller, nodes[8], 1.2f);
        var button = (NavButton)SceneFile.Get(level, "_levelEndButton");
        button.transform.position = end + Vector3.down * 0.35f;
        SceneFile.Set(button, "_state", NavButtonState.Visible);
    }
}
