// Stand-in for the Unity player's scene files (Unity engine): each scene name and the root
// component type(s) that scene holds; the engine stand-in builds a scene's objects from these.
// Every level scene holds its level and the level camera rig; the rig wakes first (it is the scene's
// first root, and roots wake in the table's order), as the camera regions of the level's panels
// measure themselves by its camera.
using System;
using UnityEngine;

public static class SceneTable
{
    private static readonly Type[] Levels =
    {
        typeof(Levels.WakeUp.WakeUpLevel), typeof(Levels.Together.TogetherLevel), typeof(Levels.Faded.FadedLevel),
        typeof(Levels.Adulthood3.Adulthood3Level), typeof(Levels.Argument.ArgumentLevel), typeof(Levels.Fight.FightLevel),
        typeof(Levels.Bubbles.BubblesLevel), typeof(Levels.Fragments.FragmentsLevel), typeof(Levels.Growing3.Growing3Level),
        typeof(Levels.Dreams.DreamsLevel), typeof(Levels.Drifting.DriftingLevel), typeof(Levels.Erosion.ErosionLevel),
        typeof(Levels.Sadness.SadnessLevel), typeof(Levels.Crash.CrashLevel), typeof(Levels.Crash2.Crash2Level),
        typeof(Levels.Crush.CrushLevel), typeof(Levels.Clock.ClockLevel), typeof(Levels.Years.YearsLevel),
        typeof(Levels.Memories.MemoriesLevel), typeof(Levels.Discovery2.Discovery2Level), typeof(Levels.Rediscovery.RediscoveryLevel),
        typeof(Levels.Comfort.ComfortLevel), typeof(Levels.HisWorld.HisWorldLevel), typeof(Levels.Inspiration.InspirationLevel),
        typeof(Levels.MoveOn.MoveOnLevel), typeof(Levels.Moving.In.MovingIn2Level), typeof(Levels.MovingIn3.MovingIn3Level),
        typeof(Levels.Moving.Out.MovingOut2Level), typeof(Levels.MovingOut3.MovingOut3Level), typeof(Levels.Separate.SeparateLevel),
        typeof(Levels.End.EndLevel),
    };

    // A level whose scene file holds more than its roots' fields (its panels...) has a class named
    // after it in stubs/Player/Scenes, e.g. WakeUpScene for WakeUpLevel (EndLevelScene for EndLevel:
    // EndScene is the game's own), with Finish(GameObject[] roots).
    private static Action<GameObject[]> Finisher(Type level)
    {
        var player = typeof(SceneTable).Assembly;
        var file = player.GetType(level.Name.Replace("Level", "") + "Scene") ?? player.GetType(level.Name + "Scene");
        var finish = file?.GetMethod("Finish", new[] { typeof(GameObject[]) });
        return finish == null ? null : (Action<GameObject[]>)finish.CreateDelegate(typeof(Action<GameObject[]>));
    }

    public static string LevelScene(Type level)
    {
        return "scene_" + level.Name.Replace("Level", "").ToLowerInvariant();
    }

    public static void Register()
    {
        EngineHost.RegisterExecutionOrder(typeof(Puzzles.Jigsaw.JigsawPuzzle), -100);
        Shaders.Register();
        // A packing item is touched and measured by its collider; a shelf takes what is dropped on its collider.
        // A grid item is touched on its collider.
        EngineHost.RegisterCompanions(typeof(Levels.Minigames.Shelf.ShelfMinigameItem), typeof(Touchable), typeof(BoxCollider2D));
        EngineHost.RegisterCompanions(typeof(Levels.Minigames.Shelf.ShelfMinigame), typeof(BoxCollider2D));
        EngineHost.RegisterCompanions(typeof(Levels.Minigames.Grid.GridMinigameItem), typeof(BoxCollider2D));
        EngineHost.RegisterScene("scene_start", ScreenFiles.Start, typeof(StartScene), typeof(Camera));
        EngineHost.RegisterScene("scene_menu", MenuSceneFile.Finish, typeof(MenuScene));
        EngineHost.RegisterScene("scene_debug", ScreenFiles.Debug, typeof(DebugScene), typeof(DebugSceneCommandsPanel), typeof(DebugSceneMiscPanel),
            typeof(DebugSceneVersionNumber), typeof(DebugSceneAudioSettings));
        EngineHost.RegisterScene("scene_credits", ScreenFiles.Credits, typeof(CreditsScene), typeof(Camera));
        EngineHost.RegisterScene("scene_end_landing", ScreenFiles.End, typeof(EndScene));
        EngineHost.RegisterScene("scene_session_log", ScreenFiles.SessionLog, typeof(SceneSessionUIScene), typeof(Camera));
        EngineHost.RegisterPrefab(typeof(LevelUI), ScreenFiles.LevelUI);
        EngineHost.RegisterPrefab(typeof(Systems.DialogueBox.DialogueBoxUI), ScreenFiles.DialogueBoxUI);
        EngineHost.RegisterPrefab(typeof(RenmelorLoadingScreen), ScreenFiles.LoadingScreen);
        EngineHost.RegisterCompanions(typeof(Levels.Crash2.Crash2Level), typeof(Levels.Crash2.Crash2LevelAudioManager), typeof(Levels.Crash2.Crash2LevelAudioManagerPerPuzzle));
        foreach (var level in Levels)
        {
            EngineHost.RegisterScene(LevelScene(level), Finisher(level), typeof(LevelCamera), level);
        }
    }
}
