/*
 * Base for photo-app renderers. It adds up pan and zoom deltas from the input component, re-raises
 * the UI's photo-taken event as its own, and points the level camera at its region through
 * SetCamera. Derived classes can react to dial input by overriding OnDialInput. The references in
 * Awake must be assigned in the inspector before the object wakes.
 */
using UnityEngine;

namespace Puzzles.PhotoApp {
  public class AbstractPhotoAppPuzzleRenderer : AbstractMonoBehaviour {
    [Header("Object references")]
    [SerializeField] private Camera _renderCamera;
    [SerializeField] private PhotoAppPuzzleUI _ui;
    [SerializeField] private CameraRegionComponent _cameraRegion;
    [SerializeField] private PhotoAppPuzzleInput _input;

    /// <summary>
    /// These are running totals with no limits, changed only by the pan and zoom handlers.
    /// </summary>
    private Vector2 _position;
    private float _zoom;

    public System.Action OnPhotoTakenEvent;

    protected override void Awake() {
      base.Awake();

      _ui.OnPhotoTakeEvent += OnPhotoTaken;
      _ui.OnDialInputEvent += OnDialInput;

      _input.OnPanEvent += OnPan;
      _input.OnZoomEvent += OnZoom;
    }

    private void OnPan(Vector2 delta) {
      _position += delta;
    }

    private void OnZoom(float delta) {
      _zoom += delta;
    }

    private void OnPhotoTaken() {
      if (OnPhotoTakenEvent != null) {
        OnPhotoTakenEvent();
      }
    }

    /// <summary>
    /// Camera controller logic moved out here.
    /// </summary>
    public virtual void SetCamera() {
      // The region comes from the serialized CameraRegionComponent. Overrides can replace this
      // behaviour entirely.
      LevelCamera.Instance.Set(_cameraRegion.region);
    }

    protected virtual void OnDialInput(float value) { }

    /// <summary>
    /// Maps 0..1 to a triangle that peaks at 0.5. For example, 0.25 gives 0.5, 0.5 gives 1, and
    /// 0.75 gives 0.5. Inputs outside 0..1 give results outside 0..1.
    /// </summary>
    protected float LinearPingPong(float value) {
      return (value < 0.5f) ? value * 2f : (1f - value) * 2f;
    }
  }
}
