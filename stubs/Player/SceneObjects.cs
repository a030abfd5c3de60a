// Stand-in for what a player sees and touches (host program): finds the active objects of the
// loaded scenes, where one lies on the screen, and the text it shows.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SceneObjects
{
    public static IEnumerable<GameObject> Roots()
    {
        return Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);
    }

    /// <summary>
    /// The first active object of that name in dump order ("Name#N": the Nth); else "Parent/Name" names
    /// one under an object named Parent.
    /// </summary>
    public static GameObject Find(string name)
    {
        var objects = Roots().SelectMany(root => InDumpOrder(root.transform)).ToList();
        int nth = 1, mark = name.LastIndexOf('#');
        if (mark > 0 && int.TryParse(name.Substring(mark + 1), out int n))
        {
            nth = n;
            name = name.Substring(0, mark);
        }
        var path = name.Split('/');
        return objects.Where(go => go.name == name).Skip(nth - 1).FirstOrDefault()
            ?? objects.Where(go => go.name == path[path.Length - 1] && Under(go.transform.parent, path, path.Length - 2)).Skip(nth - 1).FirstOrDefault();
    }

    // The active objects under the root, as dump lists them.
    private static IEnumerable<GameObject> InDumpOrder(Transform t)
    {
        if (!t.gameObject.activeInHierarchy) return Enumerable.Empty<GameObject>();
        return new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(InDumpOrder));
    }

    private static bool Under(Transform t, string[] path, int i)
    {
        if (i < 0) return true;
        for (; t != null; t = t.parent)
        {
            if (t.name == path[i]) return Under(t.parent, path, i - 1);
        }
        return false;
    }

    // UI under a screen canvas in pixels (an overlay, or a camera canvas with no camera), or under none, lies in
    // screen pixels; anything else is seen by its canvas's camera, or the main camera.
    public static Vector2 ScreenPosition(GameObject go)
    {
        var canvas = go.GetComponentInParent<Canvas>();
        bool inPixels = canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay || canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera == null;
        var camera = inPixels || canvas.worldCamera == null ? Camera.main : canvas.worldCamera;
        if (go.transform is RectTransform && inPixels || camera == null) return go.transform.position;
        return camera.WorldToScreenPoint(go.transform.position);
    }

    public static string TextOf(GameObject go)
    {
        var text = go.GetComponent<UnityEngine.UI.Text>();
        return text != null ? text.text : null;
    }
}
