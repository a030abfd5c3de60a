// Stand-in for what the chapters' scene files share (Unity engine's scene data): panels laid out side
// by side at the top of the scene, and the rooms of the moving chapters, furnished alike in each so
// that a room's saved layout finds its grid and things again.
using System;
using System.Linq;
using Levels.Minigames.Grid;
using UnityEngine;

public static class LevelScenes
{
    /// <summary>
    /// Lays out a content sequence of panels that stand at the top of the scene (where the level looks
    /// for them), one unit apart; returns the panels' objects.
    /// </summary>
    public static GameObject[] TopLevelSequence(Component level, params Type[] panels)
    {
        var nodes = SceneFile.Sequence(ChapterScene.NewSequence(level), panels);
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].transform.SetParent(null);
            nodes[i].transform.position = new Vector3(i, 0f, 0f);
        }
        return nodes;
    }

    /// <summary>
    /// Furnishes a room: its grid of three by two cells above the floor, her two things and his three,
    /// each with its persistence ID (the room's ID times 10 for the grid, times 100 plus a number for
    /// the things), each a cell wide and touched on a box that size; his wait out of sight. Her things are
    /// the ones given, or new ones. Returns hers.
    /// </summary>
    public static GridMinigameItem[] FurnishRoom(Component panel, int id, GridMinigameItem[] hers = null)
    {
        SceneFile.Set(panel, "_persistenceID", id);
        var grid = panel.GetComponentInChildren<GridMinigame>() ?? SceneFile.Add(panel, "grid", typeof(GridMinigame)).GetComponent<GridMinigame>();
        grid.transform.localPosition = new Vector3(0f, 0.2f, 0f);
        SceneFile.Set(grid, "_persistenceID", id * 10);
        SceneFile.Set(grid, "_cellCount", new Int2(3, 2));
        var things = Enumerable.Range(0, 5).Select(i =>
        {
            var thing = i >= 3 && hers != null ? hers[i - 3] : SceneFile.Add(panel, i < 3 ? "his" + i : "hers" + i, typeof(GridMinigameItem)).GetComponent<GridMinigameItem>();
            SceneFile.Set(thing, "_persistenceID", id * 100 + i);
            thing.transform.localPosition = new Vector3(0f, i < 3 ? -3f : -0.2f, 0f);
            thing.GetComponent<BoxCollider2D>().size = Vector2.one * 0.1f;
            return thing;
        }).ToArray();
        return things.Skip(3).ToArray();
    }

    /// <summary>A shelf runs half a unit to the right of where it stands, at that height; its collider covers that line.</summary>
    public static void PlaceShelf(Levels.Minigames.Shelf.ShelfMinigame shelf, float y)
    {
        shelf.transform.localPosition = new Vector3(-0.25f, y, 0f);
        var collider = shelf.GetComponent<BoxCollider2D>();
        collider.size = new Vector2(0.5f, 0.2f);
        collider.offset = new Vector2(0.25f, 0f);
    }

    /// <summary>A box's two flaps side by side over it, each hinged at its middle (so it turns in place), touched on a box the size of its half.</summary>
    public static void PlaceBoxFlaps(Puzzles.Box.BoxPuzzle box)
    {
        foreach (var (field, x) in new[] { ("_left", -0.075f), ("_right", 0.075f) })
        {
            var flap = (Component)SceneFile.Get(box, field);
            flap.transform.localPosition = new Vector3(x, 0f, 0f);
            flap.GetComponent<BoxCollider>().size = new Vector3(0.15f, 0.2f, 0.01f);
        }
    }
}
