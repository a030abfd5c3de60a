/*
 * Sits on the child camera object of LevelCamera and gives cached access to its Camera and
 * raycasters. Each getter looks up its component on first use and reuses it afterwards. On Awake
 * it makes sure the post-processing and capture components exist on the same object, adding any
 * that are missing. The vignette is added only when _disableVignette is false.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Utility;

/// <summary>
/// Holds any global behaviors for the level camera.
/// </summary>
[AddComponentMenu("")]
[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(PhysicsRaycaster))]
[RequireComponent(typeof(Physics2DRaycaster))]
public class LevelCameraCamera : AbstractMonoBehaviour
{
    /// <summary>
    /// Defaults to true, so no vignette is added unless this is unticked in the inspector.
    /// </summary>
    [SerializeField]
    private bool _disableVignette = true;

    private Colorful.FastVignette _vignette;

    private LevelCameraSnapshotRenderer _snapshotRenderer;

    private Camera _camera;
    public Camera Camera
    {
        get
        {
            // Looked up again if the cached reference is null or the component has been destroyed.
            if (_camera == null)
                _camera = GetComponent<Camera>();
            return _camera;
        }
    }

    private PhysicsRaycaster _raycaster;
    public PhysicsRaycaster Raycaster
    {
        get
        {
            if (_raycaster == null)
                _raycaster = GetComponent<PhysicsRaycaster>();
            return _raycaster;
        }
    }

    private Physics2DRaycaster _raycaster2D;
    public Physics2DRaycaster Raycaster2D
    {
        get
        {
            if (_raycaster2D == null)
                _raycaster2D = GetComponent<Physics2DRaycaster>();
            return _raycaster2D;
        }
    }

    private PaperGrainEffect _paperGrainEffect;

    protected override void Awake()
    {
        base.Awake();

        // An existing FastVignette is kept with its own settings. Only a newly added one gets
        // sharpness 30 and darkness 17.
        if (!_disableVignette)
        {
            _vignette = GetComponent<Colorful.FastVignette>();
            if (_vignette == null)
            {
                _vignette = gameObject.AddComponent<Colorful.FastVignette>();
                _vignette.Sharpness = 30f;
                _vignette.Darkness = 17f;
            }
        }

        // Reuses an existing PaperGrainEffect or adds one, so the effect is present after Awake.
        _paperGrainEffect = GetComponent<PaperGrainEffect>();
        if (_paperGrainEffect == null)
            _paperGrainEffect = gameObject.AddComponent<PaperGrainEffect>();

        // Added here so snapshot capture works on any level camera without setup in the scene.
        _snapshotRenderer = GetComponent<LevelCameraSnapshotRenderer>();
        if (_snapshotRenderer == null)
            _snapshotRenderer = gameObject.AddComponent<LevelCameraSnapshotRenderer>();
    }
}
