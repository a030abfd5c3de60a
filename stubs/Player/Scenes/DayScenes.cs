// Stand-in for what the scene files of the chapters told as one day (Together, Faded, Adulthood)
// share (Unity engine's scene data): the panels side by side under a day or night sky; the morning's frames, one an alarm to
// snooze; the meal's dishes; mum's talk (its terms); the phone's panel on a canvas that takes
// touches; the first and last panels' buttons the level's own.
using System;
using System.Linq;
using System.Reflection;
using Levels.Minigames.Food;
using UnityEngine;
using UnityEngine.UI;

public static class DayScenes
{
    /// <summary>
    /// Lays out the sequence's panels at the top of the scene (they wake after the level, which they ask
    /// for), side by side a unit apart: UI objects, but for a panel holding a puzzle, which lies in the
    /// world. Returns the panels.
    /// </summary>
    public static Component[] Panels(ContentSequence sequence, params Type[] panels)
    {
        var nodes = Array.ConvertAll(panels, p => EngineHost.AddSceneObject(null, p.Name,
            HoldsPuzzle(p) ? new[] { typeof(ContentNode), p } : new[] { typeof(RectTransform), typeof(ContentNode), p }));
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.position = Vector3.right * i;
        SceneFile.Sequence(sequence, nodes);
        return nodes.Select((node, i) => node.GetComponent(panels[i])).ToArray();
    }

    private static bool HoldsPuzzle(Type panel)
    {
        return panel.GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Any(f => typeof(AbstractPuzzle).IsAssignableFrom(f.FieldType));
    }

    /// <summary>The panels' backgrounds: a day sky, and a night sky from that panel on.</summary>
    public static void Skies(Component[] panels, int night)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            SceneFile.Set(panels[i], "_bgColor", new ToggleColor(true, i < night ? new Color(0.95f, 0.9f, 0.8f) : new Color(0.1f, 0.1f, 0.25f)));
        }
    }

    /// <summary>The panel's nav button is the level's button (field).</summary>
    public static void Button(Component panel, Component level, string levelButton)
    {
        PuzzleScenes.Point(panel, "_navButton", SceneFile.Get(level, levelButton));
    }

    /// <summary>The morning panel's three frames, one an alarm.</summary>
    public static void Morning(Component panel)
    {
        var frames = (GameObject)SceneFile.Get(panel, "_framesParent");
        for (int i = 0; i < 3; i++) SceneFile.Add(frames.transform, "frame" + i);
    }

    /// <summary>The meal panel's dishes.</summary>
    public static void Meal(Component panel, params string[] dishes)
    {
        foreach (var dish in dishes) SceneFile.Add((Component)SceneFile.Get(panel, "_game"), dish, typeof(FoodMinigameItem));
    }

    /// <summary>Mum's talk: its terms (minigame/mom/{key}/...).</summary>
    public static void Mum(Component panel, string key)
    {
        SceneFile.Set(SceneFile.Get(panel, "_game"), "_levelLocKey", key);
    }

    /// <summary>The phone's panel lies on a canvas of its own.</summary>
    public static void Phone(Component panel)
    {
        panel.gameObject.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        panel.gameObject.AddComponent<GraphicRaycaster>();
    }
}
