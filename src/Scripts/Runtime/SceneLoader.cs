/*
 * Loads a scene through a loading screen. It logs the scene being left as a level abort or a scene
 * end, logs the new scene's start, saves, notifies listeners, and then hands both scenes to a
 * loading screen that survives the load.
 */
using System;
using UnityEngine;

/// <summary>
/// Loads a scene behind the loading screen, and keeps the playthrough log of scenes started and left.
/// </summary>
public static class SceneLoader
{
    public static event Action<Scenes> OnWillLoadSceneEvent;

    private static LoadingScreen _loadingScreen;

    private static bool IsLoading
    {
        get { return _loadingScreen != null; }
    }

    public static void LoadScene(Scenes scene)
    {
        if (IsLoading) return;

        var current = SceneUtility.GetActiveSceneID();
        if (LevelManager.Instance.IsSceneALevel(current))
        {
            // A level left while CompletedLevel is null is logged as aborted. Otherwise nothing is
            // logged for that level here.
            if (LevelManager.CompletedLevel == null) SceneSessionData.Data.LevelAbort(current);
        }
        else
        {
            SceneSessionData.Data.SceneEnd(current);
        }
        SceneSessionData.Data.SceneStart(scene);
        SceneSessionData.Data.Save();

        if (OnWillLoadSceneEvent != null) OnWillLoadSceneEvent(scene);

        _loadingScreen = UnityEngine.Object.Instantiate(Resources.Load<RenmelorLoadingScreen>(RenmelorLoadingScreen.SCENE_LOADER_PATH));
        UnityEngine.Object.DontDestroyOnLoad(_loadingScreen.gameObject);
        _loadingScreen.Load(current, scene);
    }
}
