using UnityEngine;

/// <summary>
/// Class containing static helper methods for cameras
/// </summary>
public static class CameraExtensions
{
    /// <summary>
    /// Half the width an orthographic camera sees (orthographicSize is half its height)
    /// </summary>
    public static float GetOrthographicWidth(this Camera camera)
    {
        return camera.orthographicSize * camera.aspect;
    }

    /// <summary>
    /// The height a perspective camera sees at the given distance in front of it
    /// </summary>
    public static float GetFrustumHeight(this Camera camera, float distance)
    {
        return 2f * distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
    }

    /// <summary>
    /// The distance in front of a perspective camera at which it sees the given height
    /// </summary>
    public static float GetDistance(this Camera camera, float frustumHeight)
    {
        return frustumHeight * 0.5f / Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
    }
}
