using UnityEngine;

/// <summary>
/// Class containing static helper methods for game objects
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// Destroys every active child of the game object (at the end of the frame, as Destroy does)
    /// </summary>
    public static void DestroyChildren(this GameObject gameObject)
    {
        gameObject.transform.DestroyChildren();
    }

    /// <summary>
    /// Returns the union of the bounds of the 3D and 2D colliders on the game object and its children;
    /// a box of no size at the object's position when it has none
    /// </summary>
    public static Bounds GetColliderBounds(this GameObject gameObject)
    {
        var bounds = new Bounds(gameObject.transform.position, Vector3.zero);
        bool found = false;

        foreach (var collider in gameObject.GetComponentsInChildren<Collider>())
        {
            Encapsulate(ref bounds, ref found, collider.bounds);
        }
        foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
        {
            Encapsulate(ref bounds, ref found, collider.bounds);
        }
        return bounds;
    }

    private static void Encapsulate(ref Bounds bounds, ref bool found, Bounds other)
    {
        if (found)
        {
            bounds.Encapsulate(other);
        }
        else
        {
            bounds = other;
            found = true;
        }
    }
}
