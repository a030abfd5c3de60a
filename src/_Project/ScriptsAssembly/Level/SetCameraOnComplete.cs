/*
 * Moves the level camera to a configured view when the level completes. After delay seconds it
 * tweens rotation, distance and field of view, and optionally the rig's position and the child
 * camera's local x/y. The rig position and the child offset recorded in Start are what
 * OnLevelReset tweens back to. Rotation, distance and field of view are not reverted on reset.
 */
#pragma warning disable CS0067

using UnityEngine;
using UnityEngine.Utility;

/// <summary>
/// Sets the camera on level complete.
/// </summary>
public class SetCameraOnComplete : AbstractLevelCompleteBehaviour
{
    public bool hasFocal;
    [Hide("hasFocal")]
    public float focal;

    public bool hasRotation;
    [Hide("hasRotation")]
    public Vector3 rotation;

    public bool hasPosition;
    [Hide("hasPosition")]
    public Vector3 position;

    /// <summary>
    /// When set, the child camera's local x and y tween to 0 and its z is left alone.
    /// </summary>
    public bool resetCameraObjectPosition;

    /// <summary>
    /// Seconds to wait after completion before any tween starts.
    /// </summary>
    public float delay;

    public bool hasDistance = true;
    [Hide("hasDistance")]
    [Comment("")]
    public float distance = 10f;

    public float time = 1f;
    public Easing.Type easing = Easing.Type.QuadOut;

    private Vector3 _originalPosition;
    private Vector3 _cameraOffsetPosition;

    protected override void Start()
    {
        base.Start();

        // Read in Start, so these are the rig's values when the scene begins.
        _originalPosition = LevelCamera.Instance.transform.position;
        _cameraOffsetPosition = LevelCamera.Instance.Camera.transform.localPosition;
    }

    /// <summary>
    /// The has flags turn each setting into null when off, and TweenTo skips null arguments.
    /// </summary>
    public Vector3? Rotation
    {
        get
        {
            if (hasRotation)
                return rotation;
            else
                return null;
        }
    }

    public float? Focal
    {
        get
        {
            if (hasFocal)
               return focal;
            else
                return null;
        }
    }

    public float? Distance
    {
        get
        {
            if (hasDistance)
                return distance;
            else
                return null;
        }
    }

    private void LevelCompleteBehaviour()
    {
        LevelCamera.Instance.TweenTo(Rotation, Distance, Focal, time, easing);
        
        if (hasPosition)
            LevelCamera.Instance.TweenPosition(LevelCamera.Instance.transform.position, position, time, easing);
       
        if (resetCameraObjectPosition)
            LevelCamera.Instance.Camera.transform.TweenLocalPosition(LevelCamera.Instance.Camera.transform.localPosition, new Nullable3(0f, 0f, null), time, easing);
    }

    public override void OnLevelComplete()
    {
        base.OnLevelComplete();
        
        // The whole completion move is deferred by delay. With delay 0 it is still scheduled
        // through TimeDelayedCallback.
        TimeDelayedCallback(delay, LevelCompleteBehaviour);
    }

    public override void OnLevelReset()
    {
        base.OnLevelReset();
        
        // Each revert runs only if the matching flag is set, and uses the same time and easing as
        // the completion move.
        if (hasPosition)
            LevelCamera.Instance.TweenPosition(LevelCamera.Instance.transform.position, _originalPosition, time, easing);
      
        if (resetCameraObjectPosition)
            LevelCamera.Instance.Camera.transform.TweenLocalPosition(LevelCamera.Instance.Camera.transform.localPosition, _cameraOffsetPosition, time, easing);
    }
}
