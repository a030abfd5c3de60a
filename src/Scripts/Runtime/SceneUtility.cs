using System;
using UnityEngine.SceneManagement;

public static class SceneUtility
{
    /// <summary>The Scenes value of the active scene (Scenes.None when it has none).</summary>
    public static Scenes GetActiveSceneID()
    {
        Scenes scene;
        return Enum.TryParse(SceneManager.GetActiveScene().name, out scene) ? scene : Scenes.None;
    }
}
