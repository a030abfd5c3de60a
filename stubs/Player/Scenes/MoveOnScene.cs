// Stand-in for the scene file of the Move On chapter (Unity engine's scene data): its panels in order,
// side by side; her things' pictures, the desk tray's box, the shelf and polaroid over the box whose
// flaps the panel unlocks, and the shop's customers along the street, each tapped on its collider.
using Levels.MoveOn;
using UnityEngine;

public static class MoveOnScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<MoveOnLevel>(roots);
        var nodes = SceneFile.Sequence((ContentSequence)SceneFile.Get(level, "_contentSequence"),
            typeof(MoveOnLevelPanelTitle), typeof(MoveOnLevelPanelDesk), typeof(MoveOnLevelPanelPolaroid),
            typeof(MoveOnLevelPanelBox), typeof(MoveOnLevelPanelStore), typeof(MoveOnLevelPanelWindow));
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.localPosition = new Vector3(i, 0f, 0f);
        PuzzleScenes.Point(level, "_windowPanel", nodes[5].GetComponent<MoveOnLevelPanelWindow>());

        var desk = nodes[1].GetComponent<MoveOnLevelPanelDesk>();
        foreach (var item in (Component[])SceneFile.Get(desk, "_herItems")) item.gameObject.AddComponent<SpriteRenderer>();
        var tray = (Component)SceneFile.Get(desk, "_tray");
        ((BoxCollider2D)SceneFile.Get(tray, "_boxCollider")).size = new Vector2(0.3f, 0.2f);

        var box = nodes[3].GetComponent<MoveOnLevelPanelBox>();
        var puzzle = SceneFile.Get(box, "_boxPuzzle");
        PuzzleScenes.Point(box, "_flapLeft", (Component)SceneFile.Get(puzzle, "_left"));
        PuzzleScenes.Point(box, "_flapRight", (Component)SceneFile.Get(puzzle, "_right"));
        ((Component)SceneFile.Get(box, "_shelfBottom")).transform.localPosition = new Vector3(0f, -0.2f, 0f);
        var polaroid = (Component)SceneFile.Get(box, "_polaroid");
        polaroid.transform.localPosition = new Vector3(0f, 0.3f, 0f);
        polaroid.gameObject.AddComponent<SpriteRenderer>();

        var store = nodes[4].GetComponent<MoveOnLevelPanelStore>();
        var customers = (MoveOnLevelPanelStoreCustomer[])SceneFile.Get(store, "_customers");
        for (int i = 0; i < customers.Length; i++)
        {
            customers[i].transform.localPosition = new Vector3(0.3f * (i + 1), 0f, 0f);
            ((Component)SceneFile.Get(customers[i], "_button")).gameObject.AddComponent<BoxCollider2D>();
        }
        ((Component)SceneFile.Get(store, "_endCamera")).transform.localPosition = new Vector3(0.9f, 0f, 0f);
    }
}
