/*
 * Drives the level's camera rig, a parent transform with one child camera object that carries
 * LevelCameraCamera. The parent's position gives the framed centre. The child's negated local z
 * gives the perspective distance, and the Camera's orthographic size gives the orthographic
 * extent. Set, Lerp and Approach move all three toward CameraRegion targets. The Tween methods
 * animate rotation, distance and field of view, and mark the state Animating until a tween
 * finishes. CurrentRegion is rebuilt from the live camera only when a change has set _dirty since
 * the last read.
 */
#pragma warning disable CS0067

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Utility;

// ReSharper disable All

/// <summary>
/// Level camera controller.
/// 
/// Holds the controllable camera and the regions it frames.
/// </summary>
[SelectionBase]
public class LevelCamera : AbstractMonoBehaviour
{
    /// <summary>
    /// The current instance of the level camera.
    /// </summary>
    public static LevelCamera Instance { get; private set; }

    public enum State
    {
        Free,
        Animating,
        /// <summary>
        /// Following is an alias with the same value as Free, so State.Following == State.Free is
        /// true.
        /// </summary>
        Following = Free
    }

    public const string CAMERA_NAME = "Camera";
    public const string SHAKE_CONTAINER_NAME = "Shake_Container";

    /// <summary>
    /// The child camera sits on the negative local z axis. A local z of -10 reads as a DistanceZoom
    /// of 10, and setting 10 moves it back to -10.
    /// </summary>
    public float DistanceZoom
    {
        get { return -(float)_camera.transform.localPosition.z; }
        set { _camera.transform.SetLocalPosition(z: -value); _dirty = true; }
    }

    public float FieldOfView
    {
        get { return _camera.Camera.fieldOfView; }
        set { _camera.Camera.fieldOfView = value; _dirty = true; }
    }

    public Camera Camera
    {
        get { return _camera.Camera; }
    }

    public PhysicsRaycaster Raycaster
    {
        get { return _camera.Raycaster;; }
    }

    public Physics2DRaycaster Raycaster2D
    {
        get { return _camera.Raycaster2D; }
    }

    public State CurrentState
    {
        get { return _currentState; }
    }

    private State _currentState;

    private LevelCameraCamera _camera;

    /// <summary>
    /// Computed lazily: CalculateRegion returns at once unless something marked the region dirty
    /// since the last read.
    /// </summary>
    public CameraRegion CurrentRegion
    {
        get
        {
            CalculateRegion();
            return _currentRegion;
        }
    }

    private CameraRegion _currentRegion;

    private Vector3 _lastPosition;
    /// <summary>
    /// Starts true so the first read of CurrentRegion always computes a region.
    /// </summary>
    private bool _dirty = true;

    protected override void Awake()
    {
        base.Awake();

        // The last LevelCamera to wake becomes Instance. OnDestroy clears it only if it still
        // points here.
        Instance = this;

        // Must run before the Camera property is used, because Camera reads through _camera.
        ValidateChildren();

        Camera.nearClipPlane = 0.01f;
        _camera.tag = Tags.MainCamera.ToString();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (LevelCamera.Instance == this)
            LevelCamera.Instance = null;
    }

    protected override void Update()
    {
        base.Update();

        // Catches moves of the rig made elsewhere, which do not go through the setters that set
        // _dirty.
        if (transform.position != _lastPosition)
            _dirty = true;

        _lastPosition = transform.position;
    }

    /// <summary>
    /// Builds a region centred on the rig with zero offset, sized to the visible area.
    /// </summary>
    private void CalculateRegion()
    {
        if (!_dirty)
            return;

        _dirty = false;

        _currentRegion = new CameraRegion();
        _currentRegion.Offset = Vector2.zero;
        _currentRegion.Position = transform.position;

        if (Camera.orthographic)
        {
            // For example, orthographicSize 5 with aspect 16/9 gives a height of 10 and a width of
            // about 17.78.
            var height = Camera.orthographicSize * 2f;
            _currentRegion.Size = new Vector2(height * Camera.aspect, height);
        }
        else
        {
            // For a perspective camera, the height is the frustum height at the current
            // DistanceZoom, and the width again follows from the aspect.
            var height = Camera.GetFrustumHeight(DistanceZoom);
            _currentRegion.Size = new Vector2(height * Camera.aspect, height);
        }
    }

    /// <summary>
    /// Snaps instantly to the target. The child's z is written directly rather than through
    /// DistanceZoom, so _dirty is set explicitly.
    /// </summary>
    public void Set(CameraRegion target)
    {
        if (LevelCamera.Instance == null)
            LevelCamera.Instance = this;

        Camera.orthographicSize = target.OrthographicSize;
        _dirty = true;
        transform.position = target.Center;
        Camera.transform.SetLocalPosition(z: target.GetPerspectiveDistance(Camera));
    }

    /// <summary>
    /// Waits one frame, then recalculates the target region before applying it with Set.
    /// </summary>
    public void SetDelayed(CameraRegion target)
    {
        if (LevelCamera.Instance == null)
            LevelCamera.Instance = this;

        FrameDelayedCallback(1, () =>
        {
            target.Recalculate();
            Set(target);
        });
    }

    /// <summary>
    /// Interpolation is unclamped, so t outside 0..1 extrapolates past either region. t = 0.5 puts
    /// size, centre and distance halfway.
    /// </summary>
    public void Lerp(CameraRegion from, CameraRegion to, float t)
    {
        if (LevelCamera.Instance == null)
            LevelCamera.Instance = this;

        Camera.orthographicSize = Mathf.LerpUnclamped(from.OrthographicSize, to.OrthographicSize, t);
        _dirty = true;
        transform.position = Vector3.LerpUnclamped(from.Center, to.Center, t);
        Camera.transform.SetLocalPosition(z: Mathf.LerpUnclamped(from.GetPerspectiveDistance(Camera), to.GetPerspectiveDistance(Camera), t));
    }

    /// <summary>
    /// Eases from the current values, not from a fixed start. With t = 0.1, each call closes 10% of
    /// the remaining gap. Callers pass a frame-scaled t, so the camera keeps converging over time.
    /// </summary>
    public void Approach(CameraRegion target, float t)
    {
        if (LevelCamera.Instance == null)
            LevelCamera.Instance = this;

        Camera.orthographicSize = Mathf.LerpUnclamped(Camera.orthographicSize, target.OrthographicSize, t);
        _dirty = true;
        transform.position = Vector3.LerpUnclamped(transform.position, target.Center, t);
        Camera.transform.SetLocalPosition(z: Mathf.LerpUnclamped(Camera.transform.localPosition.z, target.GetPerspectiveDistance(Camera), t));
    }

    public void SetBackgroundColor(Color color)
    {
        _camera.Camera.backgroundColor = color;
    }

    /// <summary>
    /// Each non-null argument starts its own tween with the same time and easing; null arguments
    /// leave that property alone.
    /// </summary>
    public void TweenTo(Vector3? rotation, float? distanceZoom, float? focalZoom, float time, Easing.Type ease)
    {
        if (rotation != null)
            TweenToRotation(rotation.Value, time, ease);
        if (distanceZoom != null)
            TweenDistanceZoom(distanceZoom.Value, time, ease);
        if (focalZoom != null)
            TweenFocalZoom(focalZoom.Value, time, ease);
    }

    public void TweenToRotation(Vector3 rotation, float time, Easing.Type ease)
    {
        // OnTweenComplete is passed as each tween's completion callback and sets the state back to
        // Free.
        _currentState = State.Animating;
        TweenRotation(transform.rotation, Quaternion.Euler(rotation), time, ease, null, OnTweenComplete);
    }

    public void TweenDistanceZoom(float distanceZoom, float time, Easing.Type ease)
    {
        _currentState = State.Animating;
        TweenValue(DistanceZoom, distanceZoom, time, ease, SetDistanceZoom, OnTweenComplete);
    }

    public void TweenFocalZoom(float focalZoom, float time, Easing.Type ease)
    {
        _currentState = State.Animating;
        TweenValue(_camera.Camera.fieldOfView, focalZoom, time, ease, SetFocalZoom, OnTweenComplete);
    }

    private void OnTweenComplete()
    {
        _currentState = State.Free;
    }

    private void SetDistanceZoom(float value)
    {
        DistanceZoom = value;
    }

    private void SetFocalZoom(float value)
    {
        FieldOfView = value;
    }

    public void ValidateChildren()
    {
        // Reuses an existing LevelCameraCamera child when one is found; otherwise it creates one.
        if (_camera == null)
        {
            _camera = GetComponentInChildren<LevelCameraCamera>();
            // Builds a new child named CAMERA_NAME with Camera, PhysicsRaycaster and
            // LevelCameraCamera. The RequireComponent attributes on LevelCameraCamera cover the
            // Physics2DRaycaster.
            if (_camera == null)
                _camera = new GameObject(CAMERA_NAME).AddComponent<Camera>().gameObject.AddComponent<PhysicsRaycaster>().gameObject.AddComponent<LevelCameraCamera>();
        }
        
        // Reparents the camera object when it is not a direct child, and zeroes its local
        // transform so the distance logic starts from the rig's origin.
        if (_camera.transform.parent != transform)
        {
            _camera.transform.SetParent(transform);
            _camera.transform.ResetLocalTransforms();
        }
    }
}
