/*
 * Pins an object to a screen anchor, such as a corner, an edge midpoint or the centre, each
 * LateUpdate by converting that point plus an offset back to world space through a camera. The
 * camera property resolves lazily: the serialized camera, then Camera.main, then a LevelCamera's
 * camera, then any Camera, caching the first one found. The offset is given as a fraction of the
 * camera's pixel size or in centimetres. Depth comes from the z distance to the camera, frozen at
 * Start when keepZDistance is set.
 */
using UnityEngine;

public class ScreenAnchor : AbstractMonoBehaviour {
    public enum HorizontalPosition {
        Left, Center, Right
    }
    public enum VerticalPosition {
        Top, Middle, Bottom
    }
    public enum OffsetMode {
        Normalized,
        Centimeters
    }

    [SerializeField]
    private Camera _camera;

    [Header("Offset")]
    public OffsetMode offsetMode;
    public Vector2 offset;

    [Header("Anchor")]
    public HorizontalPosition horizontalPosition = HorizontalPosition.Center;
    public VerticalPosition verticalPosition = VerticalPosition.Middle;

    [Header("Z")]
    public bool keepZDistance = true;

    private Camera _cachedCamera;
    private float _startZDistance;

    /// <summary>
    /// The cache is re-resolved whenever it compares equal to null, which includes a destroyed
    /// camera under Unity's equality. Setting null makes the next read resolve again.
    /// </summary>
    public Camera camera {
        get {
            if (_cachedCamera == null) {
                _cachedCamera = _camera;
            }
            if (_cachedCamera == null) {
                _cachedCamera = Camera.main;
            }
            if (_cachedCamera == null) {
                var levelCamera = FindObjectOfType<LevelCamera>();
                if (levelCamera != null) {
                    _cachedCamera = levelCamera.Camera;
                }
            }
            if (_cachedCamera == null) {
                _cachedCamera = FindObjectOfType<Camera>();
            }
            return _cachedCamera;
        }
        set {
            _cachedCamera = value;
        }
    }

    protected override void Start() {
        base.Start();
        // The distance is recorded once, so with keepZDistance the object keeps this depth
        // relative to the camera even if either moves in z.
        _startZDistance = GetZDistanceFromCamera(transform.position.z, camera);
    }

    protected override void Update () {
        base.Update();

    }

    /// <summary>
    /// Positioning in LateUpdate runs after all Update calls, so camera moves made that frame are
    /// already applied.
    /// </summary>
    protected override void LateUpdate() {
        base.LateUpdate();

        UpdatePosition();
    }

    private void UpdatePosition() {
        var zDistance = GetZDistanceFromCamera(transform.position.z, camera);
        if (keepZDistance) {
            zDistance = _startZDistance;
        }
        Vector2 pixelOffset = GetPixelOffset(camera, offsetMode, offset);
        Vector3 position = GetPosition(camera, zDistance, verticalPosition, horizontalPosition, pixelOffset);

        transform.position = position;
    }

    /// <summary>
    /// For example, an object at z 5 with the camera at z -10 gives 15.
    /// </summary>
    public static float GetZDistanceFromCamera(float worldPositionZ, Camera camera) {
        return worldPositionZ - camera.transform.position.z;
    }

    public static Vector3 GetPosition(Camera camera, float distanceFromCamera, VerticalPosition v, HorizontalPosition h) {
        return GetPosition(camera, distanceFromCamera, v, h, Vector2.zero);
    }

    /// <summary>
    /// The centre uses integer division, so a width of 1081 gives 540. For example, on a 1080x1920
    /// camera, Right and Top with a pixel offset of (-20,-20) give the screen point (1060,1900). An
    /// unhandled enum value logs an error and leaves that coordinate at 0.
    /// </summary>
    public static Vector3 GetPosition(Camera camera, float distanceFromCamera, VerticalPosition v, HorizontalPosition h, Vector2 pixelOffset) {
        var screenPoint = new Vector3(0, 0, distanceFromCamera);

        switch (h) {
            default:
                Debug.LogError("[ScreenAnchor] HorizontalPosition." + h + " has not been configured");
                break;
            case HorizontalPosition.Left:
                screenPoint.x = 0;
                break;
            case HorizontalPosition.Center:
                screenPoint.x = camera.pixelWidth / 2;
                break;
            case HorizontalPosition.Right:
                screenPoint.x = camera.pixelWidth;
                break;
        }

        switch (v) {
            default:
                Debug.LogError("[ScreenAnchor] VerticalPosition." + v + " has not been configured");
                break;
            case VerticalPosition.Bottom:
                screenPoint.y = 0;
                break;
            case VerticalPosition.Middle:
                screenPoint.y = camera.pixelHeight / 2;
                break;
            case VerticalPosition.Top:
                screenPoint.y = camera.pixelHeight;
                break;
        }

        screenPoint.x += pixelOffset.x;
        screenPoint.y += pixelOffset.y;

        return camera.ScreenToWorldPoint(screenPoint);
    }
    
    public static Vector2 GetPixelOffset(Camera camera, OffsetMode mode, Vector2 offset) {
        return GetPixelOffset(new Vector2(camera.pixelWidth, camera.pixelHeight), mode, offset);
    }

    /// <summary>
    /// In Normalized mode, an offset of (0.1,-0.05) on 1080x1920 gives (108,-96). In Centimeters
    /// mode both axes are multiplied by MathUtils.DotsPerCentimeter. An unknown mode logs an error
    /// and returns zero.
    /// </summary>
    public static Vector2 GetPixelOffset(Vector2 pixelDimensions, OffsetMode mode, Vector2 offset) {
        Vector2 pixelOffset;
        pixelOffset = new Vector2();
        switch (mode) {
            default:
                Debug.LogError("[ScreenAnchor] OffsetMode." + mode + " has not been configured");
                break;
            case OffsetMode.Normalized:
                pixelOffset.x = offset.x * pixelDimensions.x;
                pixelOffset.y = offset.y * pixelDimensions.y;
                break;
            case OffsetMode.Centimeters:
                pixelOffset.x = offset.x * MathUtils.DotsPerCentimeter;
                pixelOffset.y = offset.y * MathUtils.DotsPerCentimeter;
                break;
        }
        return pixelOffset;
    }
}
