using UnityEngine;

/// <summary>
/// Class containing static helper methods for transforms
/// </summary>
public static class TransformExtensions
{
    #region Position

    /// <summary>
    /// Sets the named parts of the local position; the parts not given keep their value
    /// </summary>
    public static void SetLocalPosition(this Transform transform, float? x = null, float? y = null, float? z = null)
    {
        transform.localPosition = Replace(transform.localPosition, x, y, z);
    }

    /// <summary>
    /// Sets the named parts of the world position (of the local position when local is true); the parts not given keep their value
    /// </summary>
    public static void SetPosition(this Transform transform, float? x = null, float? y = null, float? z = null, bool local = false)
    {
        if (local)
        {
            transform.SetLocalPosition(x, y, z);
            return;
        }
        transform.position = Replace(transform.position, x, y, z);
    }

    /// <summary>
    /// Moves the transform by the given world offset
    /// </summary>
    public static void AddPosition(this Transform transform, float x = 0f, float y = 0f, float z = 0f)
    {
        transform.position += new Vector3(x, y, z);
    }

    /// <summary>
    /// Moves the transform by the given offset in its parent's space
    /// </summary>
    public static void AddLocalPosition(this Transform transform, float x = 0f, float y = 0f, float z = 0f)
    {
        transform.localPosition += new Vector3(x, y, z);
    }

    /// <summary>
    /// Returns the local point as a world point, leaving out the transform's scale
    /// </summary>
    public static Vector3 TransformPointUnscaled(this Transform transform, Vector3 position)
    {
        return transform.position + transform.rotation * position;
    }

    #endregion

    #region Rotation and scale

    /// <summary>
    /// Sets the named world euler angles; the angles not given keep their value
    /// </summary>
    public static void SetEulerAngles(this Transform transform, float? x = null, float? y = null, float? z = null)
    {
        transform.eulerAngles = Replace(transform.eulerAngles, x, y, z);
    }

    /// <summary>
    /// Sets the named local euler angles; the angles not given keep their value
    /// </summary>
    public static void SetLocalEulerAngles(this Transform transform, float? x = null, float? y = null, float? z = null)
    {
        transform.localEulerAngles = Replace(transform.localEulerAngles, x, y, z);
    }

    /// <summary>
    /// Sets the world rotation
    /// </summary>
    public static void SetRotation(this Transform transform, Quaternion rotation)
    {
        transform.rotation = rotation;
    }

    /// <summary>
    /// Sets the named parts of the local scale; the parts not given keep their value
    /// </summary>
    public static void SetScale(this Transform transform, float? x = null, float? y = null, float? z = null)
    {
        transform.localScale = Replace(transform.localScale, x, y, z);
    }

    /// <summary>
    /// Puts the transform at its parent's origin, unrotated and unscaled
    /// </summary>
    public static void ResetLocalTransforms(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    #endregion

    #region Hierarchy

    /// <summary>
    /// Destroys every active child of the transform (at the end of the frame, as Destroy does); the
    /// callers hide what they keep (a template, a header) before they clear a list
    /// </summary>
    public static void DestroyChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).gameObject.activeSelf) Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Copies the layout of another rect transform: anchors, pivot, size, anchored position, rotation and scale
    /// </summary>
    public static void Copy(this RectTransform rectTransform, RectTransform source)
    {
        rectTransform.anchorMin = source.anchorMin;
        rectTransform.anchorMax = source.anchorMax;
        rectTransform.pivot = source.pivot;
        rectTransform.sizeDelta = source.sizeDelta;
        rectTransform.anchoredPosition = source.anchoredPosition;
        rectTransform.localRotation = source.localRotation;
        rectTransform.localScale = source.localScale;
    }

    #endregion

    #region Planes

    /// <summary>
    /// Returns the plane through the transform's position that is normal to one of its axes
    /// </summary>
    public static Plane GetAxisPlane(this Transform transform, Axis axis)
    {
        Vector3 normal;
        switch (axis)
        {
            case Axis.X:
                normal = transform.right;
                break;
            case Axis.Y:
                normal = transform.up;
                break;
            default:
                normal = transform.forward;
                break;
        }
        return new Plane(normal, transform.position);
    }

    #endregion

    private static Vector3 Replace(Vector3 vector, float? x, float? y, float? z)
    {
        return new Vector3(x ?? vector.x, y ?? vector.y, z ?? vector.z);
    }
}
