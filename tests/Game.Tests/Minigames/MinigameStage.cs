// A minigame as its panel's scene holds it: the level camera rig and the game's touch input (or its
// level's own scene, for a minigame that reports to the current level), a screen canvas for a UI
// minigame, and the minigame's object filled, given its designer's values, then woken.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class MinigameStage
{
    public static T Build<T>(Action<T> design = null, string levelScene = null, bool ui = true) where T : Component
    {
        if (levelScene != null)
        {
            EngineHost.LoadScene(levelScene);
        }
        else
        {
            EngineHost.AddSceneObject(null, "LevelCamera", typeof(LevelCamera));
            LevelManager.InitInput();
            LevelCamera.Instance.Set(new CameraRegion());
        }
        var panel = ui ? new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)) : new GameObject("Panel");
        panel.SetActive(false);
        var game = EngineHost.AddSceneObject(panel.transform, typeof(T).Name, typeof(T)).GetComponent<T>();
        design?.Invoke(game);
        panel.SetActive(true);
        EngineHost.Play(0.1f, Program.FrameTime);
        return game;
    }

    /// <summary>A part of the minigame: the object its scene file put in that serialized field.</summary>
    public static T Part<T>(object owner, string field)
    {
        return (T)SceneFile.Get(owner, field);
    }

    /// <summary>A finger put down on the object at a screen point (away from its pivot), moved along the legs, lifted.</summary>
    public static void DragFrom(Component target, Vector2 from, params Vector2[] legs)
    {
        EngineHost.PointerTarget = target.gameObject;
        PlayerInput.Touch(from, legs);
        EngineHost.PointerTarget = null;
    }
}
