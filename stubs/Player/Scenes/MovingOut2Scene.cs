// Stand-in for the scene file of the Moving Out chapter (Unity engine's scene data): the room panels
// in order in the level's content sequence, side by side, a unit apart; his things in each room side by
// side, they and the things waiting in the tray a tenth of a unit wide (touched on a box that size); the
// packing tray every room shares; the box with its two flaps; the title's button shown from the start,
// and the next-chapter button below the box, shown.
using Levels.Minigames.Shelf;
using Levels.Moving.Out;
using UnityEngine;

public static class MovingOut2Scene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<MovingOut2Level>(roots);
        SceneFile.Add(level, "Tray", typeof(ShelfMinigameTray));
        var nodes = SceneFile.Sequence(ChapterScene.NewSequence(level),
            typeof(MovingOut2LevelPanelTitle), typeof(MovingOut2LevelPanelCloset), typeof(MovingOut2LevelPanelShoes),
            typeof(MovingOut2LevelPanelKitchen), typeof(MovingOut2LevelPanelLivingRoom), typeof(MovingOut2LevelPanelCouch),
            typeof(MovingOut2LevelPanelBox));
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.localPosition = new Vector3(i, 0f, 0f);
        for (int room = 1; room <= 4; room++)
        {
            var his = (ShelfMinigameItem[])SceneFile.Get(nodes[room].GetComponent<Levels.Moving.AbstractMovingLevelItemPanel>(), "_hisItems");
            for (int i = 0; i < his.Length; i++) his[i].transform.localPosition = new Vector3(0.2f * i - 0.1f, 0.1f, 0f);
        }
        foreach (var item in level.GetComponentsInChildren<ShelfMinigameItem>(true)) item.GetComponent<BoxCollider2D>().size = Vector2.one * 0.1f;
        var box = nodes[6].GetComponent<MovingOut2LevelPanelBox>();
        LevelScenes.PlaceBoxFlaps((Puzzles.Box.BoxPuzzle)SceneFile.Get(box, "_boxPuzzle"));

        SceneFile.Set(SceneFile.Get(nodes[0].GetComponent<MovingOut2LevelPanelTitle>(), "_nextButton"), "_state", NavButtonState.Visible);
        var next = (NavButton)SceneFile.Get(level, "_nextLevelButton");
        next.transform.SetParent(box.transform, false);
        next.transform.localPosition = Vector3.down * 0.35f;
        SceneFile.Set(next, "_state", NavButtonState.Visible);
    }
}
