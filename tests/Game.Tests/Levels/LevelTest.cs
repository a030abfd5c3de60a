using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// The second half's chapters played as a player does: a panel waited for by its own object (some
/// stand at the top of the scene), things carried by the finger onto their places, box flaps swung.
/// </summary>
public abstract class LevelTest : LevelPlaythroughTest
{
    /// <summary>Waits for the level's content sequence to run the panel's node (or, outside any, for the node to start).</summary>
    protected static T AwaitPanel<T>(T panel) where T : Component
    {
        var node = panel.GetComponent<ContentNode>();
        var sequence = Object.FindObjectsOfType<ContentSequence>().FirstOrDefault(s => s.Nodes.Any(n => n.node == node));
        PlayUntil(() => sequence == null ? node.CurrentState == ContentNode.State.Started
            : sequence.CurrentNode == node && sequence.CurrentState == ContentSequence.State.Running);
        return panel;
    }

    /// <summary>Swipes a finger across the middle of the screen, touching nothing.</summary>
    protected static void Swipe(Vector2 delta)
    {
        PlayerInput.Touch(new Vector2(Screen.width, Screen.height) * 0.5f - delta * 0.5f, delta);
        Play(2f);
    }

    /// <summary>Drags the object to a point of the world, as the main camera shows it, and holds it there a moment before letting go.</summary>
    protected static void Carry(Component thing, Vector3 world)
    {
        DragBy(thing, (Vector2)Camera.main.WorldToScreenPoint(world) - SceneObjects.ScreenPosition(thing.gameObject));
    }

    /// <summary>Drags the object by so many screen pixels, holds it a moment, and lets go.</summary>
    protected static void DragBy(Component thing, Vector2 delta)
    {
        PlayerInput.Drag(thing.gameObject, delta, 4);
    }

    /// <summary>Drags a packing item onto the middle of a shelf (or a tray's storage).</summary>
    protected static void Shelve(Component item, Component shelf)
    {
        Play(0.5f);
        Carry(item, shelf.GetComponent<BoxCollider2D>().bounds.center);
    }

    /// <summary>Swings both flaps of the panel's box over.</summary>
    protected static void SwingBoxFlaps(Component panel)
    {
        var box = (Puzzles.Box.BoxPuzzle)SceneFile.Get(panel, "_boxPuzzle");
        DragBy((Component)SceneFile.Get(box, "_right"), new Vector2(375f, 0f));
        DragBy((Component)SceneFile.Get(box, "_left"), new Vector2(-375f, 0f));
        PlayUntil(() => box.IsSolved);
    }
}
