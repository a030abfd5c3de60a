// A minigame as a level's scene holds it: the level camera rig framing a panel at the origin and the
// game's touch input (or its level's own scene, for a minigame that reports to the current level), and
// the panel's parts (on a screen canvas for a UI minigame) laid out, given their designer's values, under
// an inactive root, which then wakes them all (children first) as a loaded scene does.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class MinigameScene
{
    private static GameObject _root;

    /// <summary>The camera rig, the touch input and the first part of the scene (its fields filled), still asleep.</summary>
    public static GameObject Begin(string name, params Type[] components)
    {
        // Without a level scene the game gets a bare camera rig and input, and it is not put on a
        // UI canvas.
        return Begin(null, false, name, components);
    }

    private static GameObject Begin(string levelScene, bool ui, string name, params Type[] components)
    {
        // A level scene brings its own camera and input, so none are added here.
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
        _root = ui ? new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)) : new GameObject("Scene");
        // Unity delays Awake for objects under an inactive root. Parts added and filled in now all
        // wake together when the root is activated.
        _root.SetActive(false);
        return Add(_root, name, components);
    }

    /// <summary>The minigame alone in its scene, given its designer's values, then woken.</summary>
    public static T Build<T>(Action<T> design = null, string levelScene = null, bool ui = true) where T : Component
    {
        var game = Begin(levelScene, ui, typeof(T).Name, typeof(T)).GetComponent<T>();
        // The design step runs while the scene is still asleep, so Awake and OnEnable already see
        // the designer's values.
        design?.Invoke(game);
        _root.SetActive(true);
        // A tenth of a second of frames lets Start run before the test acts.
        EngineHost.Play(0.1f, Program.FrameTime);
        return game;
    }

    /// <summary>A part of the scene (its fields filled) under the parent, or at the scene's top when null.</summary>
    public static GameObject Add(GameObject parent, string name, params Type[] components)
    {
        // _root is set by Begin, so Add must only be called after it.
        return EngineHost.AddSceneObject((parent ?? _root).transform, name, components);
    }

    /// <summary>Wakes the scene and starts the panel's node as the level's content sequence does.</summary>
    public static void Start(Component panel)
    {
        _root.SetActive(true);
        // One 60 Hz frame lets the parts' Start methods run before the node starts.
        EngineHost.Step(1f / 60f);
        var node = panel.GetComponent<ContentNode>();
        // A panel without a ContentNode is only woken.
        if (node == null) return;
        // The node is made active before it starts, in the same order the content sequence uses.
        node.IsActiveNode = true;
        node.StartNode();
    }

    /// <summary>A part of the minigame: the object its scene file put in that serialized field.</summary>
    public static T Part<T>(object owner, string field)
    {
        return (T)SceneFile.Get(owner, field);
    }

    /// <summary>The 2D box the scene gives an object to be touched or dropped on (offset from its position).</summary>
    public static void Box(Component part, float width, float height, float offsetX = 0f)
    {
        // An existing collider is reused, so calling Box twice resizes it rather than adding a
        // second one.
        var box = part.GetComponent<BoxCollider2D>() ?? part.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        // The offset shifts the box to one side of the position. A width of 0.2 with an offset of
        // 0.1 covers 0 to 0.2.
        box.offset = new Vector2(offsetX, 0f);
    }

    /// <summary>A finger put on the object and dragged to a point of the panel.</summary>
    public static void DragTo(Component from, float x, float y)
    {
        // The drag is given in screen pixels, from the object's screen point to the target's.
        var to = (Vector2)LevelCamera.Instance.Camera.WorldToScreenPoint(new Vector3(x, y));
        PlayerInput.Drag(from.gameObject, to - SceneObjects.ScreenPosition(from.gameObject));
    }
}
