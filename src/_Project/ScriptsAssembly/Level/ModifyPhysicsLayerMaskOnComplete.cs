/*
 * Switches the level camera's 3D and 2D raycaster event masks to _solvedLayerMask when the level
 * completes, and back when it resets. This limits which layers receive pointer events in the
 * solved state. The starting mask is captured once in Start from the 3D raycaster.
 */
#pragma warning disable CS0067

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Utility;

/// <summary>
/// Switches the physics layer mask of the camera.
/// </summary>
public class ModifyPhysicsLayerMaskOnComplete : AbstractLevelCompleteBehaviour
{
    /// <summary>
    /// Both raycasters are read through LevelCamera.Instance on each access, not cached.
    /// </summary>
    public PhysicsRaycaster Raycaster { get { return LevelCamera.Instance.Raycaster; } }
    public Physics2DRaycaster Raycaster2D { get { return LevelCamera.Instance.Raycaster2D; } }

    /// <summary>
    /// The default of 0 selects no layers, so a solved level ignores all pointer hits unless layers
    /// are chosen.
    /// </summary>
    public LayerMask _solvedLayerMask = 0;

    private LayerMask _initialLayerMask;

    protected override void Start()
    {
        base.Start();

        // Only the 3D raycaster's mask is recorded, and OnLevelReset restores that value to both
        // raycasters.
        _initialLayerMask = Raycaster.eventMask;
    }

    public override void OnLevelComplete()
    {
        base.OnLevelComplete();

        if (Raycaster != null)
            Raycaster.eventMask = _solvedLayerMask;

        if (Raycaster2D != null)
            Raycaster2D.eventMask = _solvedLayerMask;
    }

    public override void OnLevelReset()
    {
        base.OnLevelReset();

        if (Raycaster != null)
            Raycaster.eventMask = _initialLayerMask;

        if (Raycaster2D != null)
            Raycaster2D.eventMask = _initialLayerMask;
    }
}
