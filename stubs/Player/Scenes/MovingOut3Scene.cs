// Stand-in for the scene file of the second Moving Out chapter (Unity engine's scene data): the title,
// the rooms (furnished as in the second Moving In chapter, whose saved layout they take), the map's bin,
// the box and the couch, side by side at the top of the scene; the box tray's drop area; the end button
// shown, and the next button every room shares working more than once.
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
        ((Component)SceneFile.Get(map, "_map")).transform.localPosition = new Vector3(0.05f, 0.25f, 0f);
        SceneFile.Set(SceneFile.Get(level, "_levelEndButton"), "_state", NavButtonState.Visible);
        SceneFile.Set(level.NextButton, "_isSingleUse", false);
    }
}
