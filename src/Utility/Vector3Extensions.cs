using UnityEngine;

/// <summary>
/// Class containing static helper methods for vectors
/// </summary>
public static class Vector3Extensions
{
    /// <summary>
    /// Returns a copy of the vector with the named parts replaced; the parts not given keep their value
    /// </summary>
    public static Vector3 Set(this Vector3 vector, float? x = null, float? y = null, float? z = null)
    {
        return new Vector3(x ?? vector.x, y ?? vector.y, z ?? vector.z);
    }

    /// <summary>
    /// Returns a copy of the vector with each part multiplied by its factor (1 when not given)
    /// </summary>
    public static Vector3 Multiply(this Vector3 vector, float x = 1f, float y = 1f, float z = 1f)
    {
        return new Vector3(vector.x * x, vector.y * y, vector.z * z);
    }
}
