using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of reusable instances, one per prefab: Spawn takes an inactive instance from the prefab's pool
/// (or instantiates one when the pool is empty) and Recycle puts it back, inactive
/// </summary>
public static class ObjectPool
{
    // Prefab -> its inactive instances; spawned instance -> the prefab it came from.
    private static readonly Dictionary<Component, List<Component>> _pooled = new Dictionary<Component, List<Component>>(ReferenceEqualityComparer.Instance);
    private static readonly Dictionary<Component, Component> _spawned = new Dictionary<Component, Component>(ReferenceEqualityComparer.Instance);
    private static Transform _root;

    // Holds the inactive instances (made again if the scene that held it was unloaded).
    private static Transform Root
    {
        get
        {
            if (_root == null)
            {
                _root = new GameObject("[ObjectPool]").transform;
            }
            return _root;
        }
    }

    /// <summary>
    /// Makes the prefab's pool, filled with the given number of inactive instances
    /// </summary>
    public static void CreatePool<T>(T prefab, int initialPoolSize) where T : Component
    {
        var pool = GetPool(prefab);
        while (pool.Count < initialPoolSize)
        {
            T instance = Object.Instantiate(prefab, Root);
            instance.gameObject.SetActive(false);
            pool.Add(instance);
        }
    }

    /// <summary>
    /// Takes an instance of the prefab from its pool (a new one when the pool is empty), puts it under the
    /// parent at the world position with the prefab's rotation and scale, and activates it
    /// </summary>
    public static T Spawn<T>(T prefab, Transform parent, Vector3 position) where T : Component
    {
        var pool = GetPool(prefab);
        T instance = null;
        while (instance == null && pool.Count > 0)
        {
            // Instances destroyed with an unloaded scene are dropped.
            instance = (T)pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        if (instance == null)
        {
            instance = Object.Instantiate(prefab, Root);
        }

        var transform = instance.transform;
        transform.SetParent(parent, false);
        transform.position = position;
        transform.localRotation = prefab.transform.localRotation;
        transform.localScale = prefab.transform.localScale;
        _spawned[instance] = prefab;
        instance.gameObject.SetActive(true);
        return instance;
    }

    /// <summary>
    /// Deactivates a spawned instance and puts it back in its prefab's pool; an object that no pool spawned is destroyed
    /// </summary>
    public static void Recycle<T>(T instance) where T : Component
    {
        if (!_spawned.TryGetValue(instance, out Component prefab))
        {
            Object.Destroy(instance.gameObject);
            return;
        }
        _spawned.Remove(instance);
        instance.gameObject.SetActive(false);
        instance.transform.SetParent(Root, false);
        GetPool(prefab).Add(instance);
    }

    /// <summary>
    /// Fills the list with the prefab's instances that are spawned now (after what it holds when appendList is true)
    /// </summary>
    public static List<T> GetSpawned<T>(T prefab, List<T> list, bool appendList) where T : Component
    {
        if (list == null)
        {
            list = new List<T>();
        }
        if (!appendList)
        {
            list.Clear();
        }
        foreach (var pair in _spawned)
        {
            if (ReferenceEquals(pair.Value, prefab) && pair.Key != null)
            {
                list.Add((T)pair.Key);
            }
        }
        return list;
    }

    private static List<Component> GetPool(Component prefab)
    {
        if (!_pooled.TryGetValue(prefab, out List<Component> pool))
        {
            pool = new List<Component>();
            _pooled.Add(prefab, pool);
        }
        return pool;
    }
}
