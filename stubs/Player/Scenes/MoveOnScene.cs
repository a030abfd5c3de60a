// Stand-in for the scene file of the Move On chapter (Unity engine's scene data): its panels in order,
// side by side; her things' pictures on the desk under the polaroid, the desk tray's box (the tray at the
// level's origin, where its code places it by the camera), the shelf and polaroid over the box whose
// flaps the panel unlocks, the shop's camera button at the foot of its view and its customers along the
// street, each tapped on its collider.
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

        // Her things side by side on the desk, the polaroid above them; the tray (its code puts it under
        // the camera, its local place taken for a place in the world) stands at the level's origin.
        var desk = nodes[1].GetComponent<MoveOnLevelPanelDesk>();
        var items = (Component[])SceneFile.Get(desk, "_herItems");
        for (int i = 0; i < items.Length; i++)
        {
            items[i].transform.localPosition = new Vector3(0.2f * i - 0.1f, 0.05f, 0f);
            items[i].gameObject.AddComponent<SpriteRenderer>();
            items[i].GetComponent<BoxCollider2D>().size = Vector2.one * 0.15f;
        }
        var deskPolaroid = (Component)SceneFile.Get(desk, "_polaroid");
        deskPolaroid.transform.localPosition = new Vector3(0f, 0.25f, 0f);
        deskPolaroid.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.15f;
        var tray = (Component)SceneFile.Get(desk, "_tray");
        tray.transform.SetParent(level.transform, false);
        ((BoxCollider2D)SceneFile.Get(tray, "_boxCollider")).size = new Vector2(0.3f, 0.2f);

        var box = nodes[3].GetComponent<MoveOnLevelPanelBox>();
        var puzzle = (Puzzles.Box.BoxPuzzle)SceneFile.Get(box, "_boxPuzzle");
        PuzzleScenes.Point(box, "_flapLeft", (Component)SceneFile.Get(puzzle, "_left"));
        PuzzleScenes.Point(box, "_flapRight", (Component)SceneFile.Get(puzzle, "_right"));
        LevelScenes.PlaceBoxFlaps(puzzle);
        ((Component)SceneFile.Get(box, "_shelfBottom")).transform.localPosition = new Vector3(0f, -0.2f, 0f);
        var polaroid = (Component)SceneFile.Get(box, "_polaroid");
        polaroid.transform.localPosition = new Vector3(0f, 0.3f, 0f);
        polaroid.gameObject.AddComponent<SpriteRenderer>();
        polaroid.GetComponent<BoxCollider2D>().size = Vector2.one * 0.15f;

        // The shop's camera button at the foot of the view, on a canvas of its own (a thousand canvas pixels a unit).
        var store = nodes[4].GetComponent<MoveOnLevelPanelStore>();
        var canvas = SceneFile.Add(store, "canvas", typeof(Canvas));
        canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        canvas.transform.localScale = Vector3.one * 0.001f;
        var cameraButton = (Component)SceneFile.Get(store, "_cameraButton");
        cameraButton.transform.SetParent(canvas.transform, false);
        cameraButton.transform.localPosition = new Vector3(0f, -350f, 0f);
        var customers = (MoveOnLevelPanelStoreCustomer[])SceneFile.Get(store, "_customers");
        for (int i = 0; i < customers.Length; i++)
        {
            customers[i].transform.localPosition = new Vector3(0.3f * (i + 1), 0f, 0f);
            ((Component)SceneFile.Get(customers[i], "_button")).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.4f);
        }
        ((Component)SceneFile.Get(store, "_endCamera")).transform.localPosition = new Vector3(0.9f, 0f, 0f);
    }
}
