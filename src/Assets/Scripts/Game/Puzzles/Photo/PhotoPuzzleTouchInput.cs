/*
 * Follows one finger dragging the polaroid and turns its movement into canvas units, scaled from
 * screen pixels to a 1152×2048 canvas. It reports where the polaroid should be, and it raises a
 * shake each time the finger moves more than 80 canvas units against the previous shake direction.
 * Setup must be called first, because only it subscribes to the Touchable. IsDragging is true
 * while `_touchInfo` holds the active finger.
 */
using UnityEngine;

namespace Puzzles.Photo {
public class PhotoPuzzleTouchInput : AbstractMonoBehaviour {
  private const float CANVAS_HEIGHT = 2048f;
  private const float CANVAS_WIDTH = 1152f;
  private const float DELTA_THRESHOLD = 80f; // Specified in canvas-space, not pixels
  private const float DOT_PRODUCT_THRESHOLD = 1.0f;
  private const float DRAG_RETURN_TIME = 1f;

  public delegate void DragAction(Vector2 position);
  public DragAction OnDragEvent;

  public System.Action OnShakeEvent;
  public System.Action OnDragEndEvent;
  public System.Action OnDragBeginEvent;

  private Touchable _touchable;
  private Vector2 _dragOffset;
  private TouchInfo _touchInfo;

  private Vector2 _shakePosition;
  private Vector2 _shakeDirection;
  private Vector2 _initialPosition;

  private Transform _transform;

  private bool _hasShaken;

  public bool IsDragging { get { return _touchInfo != null; } }

  public void Setup(Vector2 initialPosition, Touchable touchable, Transform transform) {
    _initialPosition = initialPosition;
    _touchable = touchable;
    _transform = transform;

    _touchable.OnDragBeginEvent += OnDragBegin;
    _touchable.OnDragEvent += OnDrag;
    _touchable.OnDragEndEvent += OnDragEnd;
  }

  private void OnDrag(TouchInfo touch) {
    if (!IsDragging) return;
    if (touch.fingerId != _touchInfo.fingerId) return;

    // Pixels are scaled by screen proportion. For example, 540 px of movement on a 1080 px-wide
    // screen becomes 576 canvas units.
    Vector2 position = touch.lifetimeDeltaPosition;
    position = new Vector2(
      position.x / Screen.width * CANVAS_WIDTH,
      position.y / Screen.height * CANVAS_HEIGHT);

    if (OnDragEvent != null) {
      // Adding `_dragOffset` keeps the card from jumping when a drag starts away from its initial
      // position.
      OnDragEvent(_initialPosition + position + _dragOffset);
    }

    // Movement is measured from the last point where a shake threshold was crossed, not from the
    // previous frame.
    Vector2 delta = touch.position - _shakePosition;
    delta = new Vector2(
      delta.x / Screen.width * CANVAS_WIDTH,
      delta.y / Screen.height * CANVAS_HEIGHT);

    bool deltaPass = delta.magnitude > DELTA_THRESHOLD;
    // A negative dot means more than 90° away from the last shake direction. On the first shake
    // the direction is zero, so the dot is 0 and only `!_hasShaken` lets it fire.
    int dot = (Vector2.Dot(_shakeDirection, delta.normalized) < 0) ? 1 : 0;

    if (deltaPass) {
      // The anchor moves whenever the threshold is crossed, even without firing. A drag that keeps
      // going one way keeps re-anchoring but fires only once.
      _shakePosition = touch.position;
    }
    if (deltaPass) {
      if (!_hasShaken || dot == 1) {
        _shakeDirection = delta.normalized;
        _hasShaken = true;

        if (OnShakeEvent != null) {
          OnShakeEvent();
        }
      }
    }
  }

  private void OnDragBegin(TouchInfo touch) {
    // A second finger is ignored while one drag is active.
    if (IsDragging) return;

    _touchInfo = touch;
    _shakePosition = touch.position;
    // Current offset from the initial position. For example, a card at initial + (0, 40) gives (0,
    // 40), which later drag positions carry along.
    _dragOffset = (Vector2)_transform.localPosition - _initialPosition;

    if (OnDragBeginEvent != null) {
      OnDragBeginEvent();
    }
  }

  private void OnDragEnd(TouchInfo touch) {
    if (!IsDragging) return;
    if (touch.fingerId != _touchInfo.fingerId) return;

    _touchInfo = null;
    // Resetting `_hasShaken` lets the first big movement of the next drag fire immediately.
    _hasShaken = false;

    if (OnDragEndEvent != null) {
      OnDragEndEvent();
    }
  }
}
}
