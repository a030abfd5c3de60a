/*
 * Implements a drag-up gesture on a small piece of paper that, once pulled far enough, brings a
 * large paper up in front of the camera and waits for a tap. Input stays off until
 * OnNodeScrolledTo, which also places the big paper at the screen's bottom centre and schedules a
 * touch hint ten seconds later. One tracked touch sets a drag value that Update applies to both
 * papers' positions every frame. Releasing above 0.95 completes the drag, tweens the big paper to
 * the camera while the fader turns opaque, and a tap on the big paper then raises OnCompleteEvent.
 */
namespace Levels.Inspiration {

	using UnityEngine;
	using System.Collections;
  using System;

  public class InspirationLevelFlorencePanelPaperObject : AbstractMonoBehaviour {
    
    public event Action OnCompleteEvent;

    /// <summary>
    /// The world distance the small paper travels upward at full drag.
    /// </summary>
    private const float REQUIRED_DRAG_DISTANCE = 0.15f;
    /// <summary>
    /// The fraction of the full travel that must be exceeded on release for the drag to count.
    /// </summary>
    private const float DRAG_VALUE_THRESSHOLD = 0.95f;

		[Header("Small Paper")]
    [SerializeField]
    private Touchable _touchableSmall = null;
    [SerializeField]
    private Boiler _smallBoiler = null;
		
		[Header("Big Paper")]
    [SerializeField]
    private Touchable _touchableBig = null;
    [SerializeField]
    private Transform _bigPaperContainer = null;

    [Header("Other")]
    [SerializeField]
    private SpriteRenderer _fader = null;
    [SerializeField]
    private TouchHint _touchHint = null;
    
    [Header("Audio")]
    [SerializeField]
    private FMODUnity.StudioEventEmitter _sfx = null;

    private TouchInfo _touch;
    private float _dragValue;
    private Vector3 _smallStartPosition;
    private Vector3 _smallEndPosition;
    private Vector2 _touchOffset;

    private Vector3 _bigStartPosition;
    private Vector3 _bigEndPosition;

    private bool _isComplete;
    private bool _started;
    private bool _isBoiling;

    private Collider2D _smallCollider;

    protected override void Awake() {
      base.Awake();
      
      _smallStartPosition = _touchableSmall.transform.position;
      _smallEndPosition = _smallStartPosition;
      _smallEndPosition.y = _smallStartPosition.y + REQUIRED_DRAG_DISTANCE;
      
      _touchableSmall.OnDragBeginEvent += OnPaperDragBegin;
      _touchableSmall.OnDragEvent += OnPaperDrag;
      _touchableSmall.OnDragEndEvent += OnPaperDragEnd;
      _touchableSmall.enabled = false;
      _smallCollider = _touchableSmall.GetComponent<Collider2D>();
      _smallCollider.enabled = false;

      // The big paper's authored position is its end point; it is moved 3 units down until
      // OnNodeScrolledTo places it at the bottom of the screen.
      _bigEndPosition = _bigPaperContainer.position;
      _bigPaperContainer.AddLocalPosition(0f, -3f, 0f);
      _touchableBig.enabled = false;

      SetFader(0f);
    }

    protected override void Update() {
      base.Update();

      if (!_started) {
        return;
      }

      if (_isComplete) {
        return;
      }

      // With no touch held, the drag value is updated here through MathUtils.FrameLerp; during a
      // drag, OnPaperDrag sets it instead.
      if (_touch == null) {
        _dragValue = MathUtils.FrameLerp(_dragValue, 0.3f, false);
      }

      if (_isBoiling) {
        _smallBoiler.enabled = true;
      }

      // Both papers share one drag value; at 0.5 the small paper sits 0.075 above its start and
      // the big paper is halfway from its bottom anchor to its authored position.
      _touchableSmall.transform.position = Vector3.LerpUnclamped(_smallStartPosition, _smallEndPosition, _dragValue);
      _bigPaperContainer.transform.position = Vector3.LerpUnclamped(_bigStartPosition, _bigEndPosition, _dragValue);
    }

    private void SetFader(float alpha) {
      _fader.color = new Color(1f, 1f, 1f, alpha);
    }

    public void OnNodeScrolledTo() {
      _started = true;
      _touchableSmall.enabled = true;
      _smallCollider.enabled = true;

      // The z distance from the camera to the big paper, so ScreenAnchor returns a point on the
      // paper's own plane.
      var depth = _bigPaperContainer.position.z - LevelCamera.Instance.Camera.transform.position.z;
      _bigStartPosition = ScreenAnchor.GetPosition(
        LevelCamera.Instance.Camera, 
        depth,
        ScreenAnchor.VerticalPosition.Bottom,
        ScreenAnchor.HorizontalPosition.Center
      );
      _bigPaperContainer.position = _bigStartPosition;

      _isBoiling = true;

      // ShowTouchHint checks _isComplete, so the hint is skipped if the drag has already
      // succeeded.
      TimeDelayedCallback(10f, ShowTouchHint);
    }

    /// <summary>
    /// Converts a screen touch to a world point at the small paper's depth; returning it as Vector2
    /// drops the z component.
    /// </summary>
    private Vector2 GetTouchPosition(Vector2 touchPosition) {
      var worldDepth = _touchableSmall.transform.position.z - LevelCamera.Instance.Camera.transform.position.z;

      var screenPosition = new Vector3();
      screenPosition = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, worldDepth));

      return screenPosition;
    }

    private void OnPaperDragBegin(TouchInfo touch) {
      if (_isComplete) {
        return;
      }

      // Only the first touch is tracked, and later touches are ignored until it is released.
      if (_touch != null) {
        return;
      }

      _touch = touch;
      // Storing the offset keeps the paper from jumping to the finger when the drag starts.
      _touchOffset = (Vector2)_touchableSmall.transform.position - GetTouchPosition(touch.position);
      _sfx.Play();
    }

    private void OnPaperDrag(TouchInfo touch) {
      if (_isComplete) {
        return;
      }

      if (_touch != touch) {
        return;
      }

      Vector3 worldPosition = GetTouchPosition(touch.position) + _touchOffset;
      // The drag is restricted to vertical motion, and y is clamped between the start and end
      // heights before it is converted to the drag value.
      worldPosition.x = _smallStartPosition.x;
      worldPosition.y = Mathf.Clamp(worldPosition.y, _smallStartPosition.y, _smallEndPosition.y);
      worldPosition.z = _smallStartPosition.z;

      // The converted value feeds Update's positioning and the 0.95 check in OnPaperDragEnd.
      _dragValue = MathUtils.GetPercentage(_smallStartPosition.y, _smallEndPosition.y, worldPosition.y);
    }

    private void OnPaperDragEnd(TouchInfo touch) {
      if (_isComplete) {
        return;
      }

      if (_touch != touch) {
        return;
      }

      _touch = null;

      // A release at or below the threshold only drops the touch, so Update takes over the drag
      // value again.
      if (_dragValue > DRAG_VALUE_THRESSHOLD) {
        _isComplete = true;
        _touchableSmall.enabled = false;
        _touchableBig.enabled = true;
        
        StartCoroutine(coroutine_TweenToCamera());

        if (_touchHint != null) {
          _touchHint.Stop();
        }
      }
    }
    
    private void OnBigTapped(TouchInfo touch) {
      StartCoroutine(coroutine_BigTap());
    }
    
    private void ShowTouchHint() {
      if (_isComplete) {
        return;
      }

      _touchHint.Play();
    }

    private IEnumerator coroutine_TweenToCamera() {
      var paperStart = _bigPaperContainer.position;
      var paperEnd = LevelCamera.Instance.transform.position + Vector3.up * 0.352f;
      
      yield return TweenValue(
        0f,
        1f,
        2f,
        Easing.Type.SineOut,
        (t) => {
          // The fader goes from transparent to opaque in step with the paper's two-second SineOut
          // move.
          SetFader(Mathf.Lerp(0f, 1f, t));

          _bigPaperContainer.transform.position = Vector3.LerpUnclamped(paperStart, paperEnd, t);
        });

      // The tap handler is attached only after the move finishes, so taps during the tween do
      // nothing.
      _touchableBig.OnTapEvent += OnBigTapped;
    }

    private IEnumerator coroutine_BigTap() {
      // Disabling the big touchable before raising the event prevents a second tap from starting
      // another completion.
      _touchableBig.enabled = false;
      yield return null;

      if (OnCompleteEvent != null) {
        OnCompleteEvent();
      }
    }
  }
}
