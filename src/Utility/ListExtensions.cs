using System.Collections.Generic;

/// <summary>
/// Class containing static helper methods for arrays and lists
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// Shuffles the elements in place (Fisher-Yates, with UnityEngine.Random)
    /// </summary>
    public static void SortRandom<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    /// <summary>
    /// Returns one of the elements, picked at random (the default value when there are none)
    /// </summary>
    public static T PickRandom<T>(this IList<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
