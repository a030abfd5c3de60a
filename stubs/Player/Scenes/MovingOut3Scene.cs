// Stand-in for the scene file of the second Moving Out chapter (Unity engine's scene data): the title,
// the rooms (furnished as in the second Moving In chapter, whose saved layout they take), the map's bin,
// the box with its two flaps and the couch, side by side at the top of the scene; the box tray's drop
// area; the end button shown below the couch, and the next button every room shares going with the
// camera, working more than once.
using Levels.MovingOut3;
using UnityEngine;

public static class MovingOut3Scene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<MovingOut3Level>(roots);
        var tray = SceneFile.Add(level, "BoxTray", typeof(MovingOut3LevelBoxTray)).GetComponent<MovingOut3LevelBoxTray>();
        ((BoxCollider2D)SceneFile.Get(tray, "_boxCollider")).size = new Vector2(0.3f, 0.2f);
        var nodes = LevelScenes.TopLevelSequence(level, typeof(MovingOut3LevelPanelTitle), typeof(MovingOut3LevelPanelShoes),
            typeof(MovingOut3LevelPanelKitchen), typeof(MovingOut3LevelPanelLivingRoom), typeof(MovingOut3LevelPanelMap),
            typeof(MovingOut3LevelPanelBox), typeof(MovingOut3LevelPanelCouch));
        LevelScenes.FurnishRoom(nodes[1].GetComponent<MovingOut3LevelPanelShoes>(), 3);
        LevelScenes.FurnishRoom(nodes[2].GetComponent<MovingOut3LevelPanelKitchen>(), 4);
        LevelScenes.FurnishRoom(nodes[3].GetComponent<MovingOut3LevelPanelLivingRoom>(), 6);

        // The map lies in the top grid, over the bin's.
        var map = nodes[4].GetComponent<MovingOut3LevelPanelMap>();
        ((Component)SceneFile.Get(map, "_gridTop")).transform.localPosition = new Vector3(0f, 0.2f, 0f);
        ((Component)SceneFile.Get(map, "_gridBottom")).transform.localPosition = new Vector3(0f, -0.2f, 0f);
        var mapItem = (Component)SceneFile.Get(map, "_map");
        mapItem.transform.localPosition = new Vector3(0.05f, 0.25f, 0f);
        mapItem.GetComponent<BoxCollider2D>().size = Vector2.one * 0.1f;
        LevelScenes.PlaceBoxFlaps((Puzzles.Box.BoxPuzzle)SceneFile.Get(nodes[5].GetComponent<MovingOut3LevelPanelBox>(), "_boxPuzzle"));

        // The end button stands below the couch, the last panel; the next button every room shares goes
        // with the camera, at the foot of the view beside the box tray.
        var end = (NavButton)SceneFile.Get(level, "_levelEndButton");
        end.transform.SetParent(nodes[6].transform, false);
        end.transform.localPosition = Vector3.down * 0.35f;
        SceneFile.Set(end, "_state", NavButtonState.Visible);
        level.NextButton.transform.SetParent(SceneFile.Root<LevelCamera>(roots).transform, false);
        level.NextButton.transform.localPosition = new Vector3(0.22f, -0.42f, 0f);
        SceneFile.Set(level.NextButton, "_isSingleUse", false);
    }
}
