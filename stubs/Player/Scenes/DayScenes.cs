// Stand-in for what the scene files of the chapters told as one day (Together, Faded, Adulthood)
// share (Unity engine's scene data): the panels side by side under a day or night sky, each UI panel
// on a canvas of its own that fills its camera region; the morning's frames and the alarm to snooze;
// the meal's dishes; mum's talk (its terms); the phone's answer button; the first and last panels'
// buttons the level's own, at the panel's foot. What the player touches is touched on its picture.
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
    /// for), side by side a unit apart: UI panels each on a canvas of its own in the world, the screen's
    /// size in canvas pixels, filling its camera region; a panel holding a puzzle lies in the world.
    /// Returns the panels.
    /// </summary>
    public static Component[] Panels(ContentSequence sequence, params Type[] panels)
    {
        var nodes = Array.ConvertAll(panels, p => EngineHost.AddSceneObject(null, p.Name,
            HoldsPuzzle(p) ? new[] { typeof(ContentNode), p } : new[] { typeof(RectTransform), typeof(ContentNode), p }));
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].transform.position = Vector3.right * i;
            if (nodes[i].transform is RectTransform) ChapterScene.WorldCanvas(nodes[i].transform);
        }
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

    /// <summary>The panel's nav button is the level's button (field), standing at the foot of the panel.</summary>
    public static void Button(Component panel, Component level, string levelButton)
    {
        var button = (Component)SceneFile.Get(level, levelButton);
        button.transform.position = panel.transform.position + Vector3.down * 0.35f;
        PuzzleScenes.Point(panel, "_navButton", button);
    }

    /// <summary>The morning panel's three frames, and the alarm to snooze (touched on its picture).</summary>
    public static void Morning(Component panel)
    {
        var frames = (GameObject)SceneFile.Get(panel, "_framesParent");
        for (int i = 0; i < 3; i++) SceneFile.Add(frames.transform, "frame" + i);
        Picture((Component)SceneFile.Get(panel, "_alarm"), 300f, 300f);
    }

    /// <summary>The UI object's picture, that size in canvas pixels, which takes its touches.</summary>
    public static Image Picture(Component ui, float width, float height)
    {
        var image = ui.gameObject.AddComponent<Image>();
        image.rectTransform.sizeDelta = new Vector2(width, height);
        return image;
    }

    /// <summary>The meal panel's dishes, side by side (each touched on its pictures).</summary>
    public static void Meal(Component panel, params string[] dishes)
    {
        for (int i = 0; i < dishes.Length; i++)
        {
            var dish = SceneFile.Add((Component)SceneFile.Get(panel, "_game"), dishes[i], typeof(FoodMinigameItem));
            dish.transform.localPosition = new Vector3((i - (dishes.Length - 1) / 2f) * 250f, 0f);
        }
    }

    /// <summary>Mum's talk: its terms (minigame/mom/{key}/...).</summary>
    public static void Mum(Component panel, string key)
    {
        SceneFile.Set(SceneFile.Get(panel, "_game"), "_levelLocKey", key);
    }

    /// <summary>The phone's answer button, touched on its picture.</summary>
    public static void Phone(Component panel)
    {
        Picture((Component)SceneFile.Get(SceneFile.Get(panel, "_phoneGame"), "_answerButton"), 200f, 200f);
    }
}
