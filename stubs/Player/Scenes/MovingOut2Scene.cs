// Stand-in for the scene file of the Moving Out chapter (Unity engine's scene data): the room panels
// in order in the level's content sequence, the packing tray every room shares, and the buttons shown
// from the start.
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
        // The title's button, and the next-chapter button by the last room, are shown from the start.
        SceneFile.Set(SceneFile.Get(nodes[0].GetComponent<MovingOut2LevelPanelTitle>(), "_nextButton"), "_state", NavButtonState.Visible);
        SceneFile.Set(SceneFile.Get(level, "_nextLevelButton"), "_state", NavButtonState.Visible);
    }
}
