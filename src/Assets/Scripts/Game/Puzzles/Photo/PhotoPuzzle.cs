/*
 * A shake-to-develop photo puzzle driven by a small state machine. Tapping the dot while Hidden
 * slides the polaroid in and enters Shaking. Each touch-drag shake or gyro shake raises
 * `_fadeValue` by 1/20, and Update smooths that into the image alpha. When `_fadeValue` reaches 1,
 * the puzzle is marked solved and moves to Viewing once no drag is active. In Viewing, any touch
 * start pins the photo away, and tapping the pinned polaroid brings it back to Viewing.
 * `_hasTapped` allows at most one transition between Update calls, and `_dismissTouch` stops the
 * dismissing finger from also re-showing the photo.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;

namespace Puzzles.Photo {
  public class PhotoPuzzle : AbstractPuzzle {
    /// <summary>
    /// Rate at which `_fadeSmoothValue` chases `_fadeValue`, per second of `deltaTime`.
    /// </summary>
    private const float FADE_SMOOTHING = 1f;
    /// <summary>
    /// Each gyro shake adds 1/20, so about 20 shakes develop the photo fully. Gyro and touch shakes
    /// add to the same total.
    /// </summary>
    private const int NUMBER_OF_GYRO_SHAKES = 20;
    private const int NUMBER_OF_TOUCH_SHAKES = 20;

    [SerializeField] private OverridableString _caption = default;
    [SerializeField] private Sprite _image;

    [Header("Object references")]
    [SerializeField] private PhotoPuzzlePolaroid _polaroid;
    [SerializeField] private UISimpleButton _dot;
    [SerializeField] private Touchable _touchable;
    [SerializeField] private PhotoPuzzleGyroInput _gyroInput;
    [SerializeField] private StudioEventEmitter _sfxComplete;

    /// <summary>
    /// `_fadeValue` is the 0..1 target raised by shakes. `_fadeSmoothValue` lags behind it and is
    /// the value actually shown.
    /// </summary>
    private float _fadeValue;
    private float _fadeSmoothValue;
    private PhotoPuzzleTouchInput _touchInput;
    /// <summary>
    /// Starts as Hidden, the enum's first member.
    /// </summary>
    private PhotoState _state;

    private bool _hasTapped;

    /// <summary>
    /// Finger that caused the last dismissal. It is held until one frame after that finger lifts.
    /// </summary>
    private TouchInfo _dismissTouch;

    public delegate void PhotoAction(PhotoPuzzle puzzle);
    public PhotoAction OnPhotoExpandedEvent;
    public PhotoAction OnPhotoDismissedEvent;
    public PhotoAction OnPhotoShakeEvent;

    public bool InputEnabled { get; set; }
    public CanvasGroup CanvasGroup { get; private set; }
    public UISimpleButton Dot { get { return _dot; } }

    private enum PhotoState {
      Hidden,
      Shaking,
      Viewing,
      Pinned,
    }

    /// <inheritdoc cref="AbstractMonobehaviour.Awake"/>
    protected override void Awake() {
      base.Awake();

      _touchable.OnTapEvent += OnPolaroidTap;
      _dot.OnClickEvent += OnDotTap;

      if (_gyroInput != null) {
        _gyroInput.OnShakeEvent += OnGyroShake;
      }

      CanvasGroup = _polaroid.GetComponent<CanvasGroup>();
    }

    /// <inheritdoc cref="AbstractMonobehaviour.Start"/>
    protected override void Start() {
      base.Start();

      // Dismissal listens to every touch begin from the manager, not only touches on the polaroid.
      TouchInputManager.Instance.OnTouchBeginEvent += OnDismissTouch;
      TouchInputManager.Instance.OnTouchEndEvent += OnDismissRelease;

      // The drag and shake detector is added at runtime. It reacts only after Setup hooks it to
      // the Touchable.
      _touchInput = gameObject.AddComponent<PhotoPuzzleTouchInput>();
      _touchInput.Setup(
        _polaroid.StartPosition,
        _touchable,
        _polaroid.transform
      );

      _touchInput.OnShakeEvent += OnTouchShake;
      _touchInput.OnDragEvent += OnDrag;
      _touchInput.OnDragEndEvent += OnDragEnd;

      // The polaroid starts below its start pose with the caption transparent.
      _polaroid.Hide();
      _polaroid.SetCaptionAlpha(0f);
      InputEnabled = true;
    }

    /// <inheritdoc cref="AbstractPuzzle.Update"/>
    protected override void Update() {
      base.Update();

      // After solving, Update stops writing the image alpha, so Flash's alpha tweens are not
      // overwritten every frame.
      if (!_isSolved) {
        _fadeSmoothValue = Mathf.Lerp(_fadeSmoothValue, _fadeValue, Time.deltaTime * FADE_SMOOTHING);
        // Sine ease-in keeps the image faint through early shakes. For example, a smoothed value
        // of 0.5 shows well under half alpha.
        _polaroid.SetPolaroidAlpha(Easing.EaseInSine(0f, 1f, _fadeSmoothValue));
      }

      if (_state == PhotoState.Shaking && _fadeValue >= 1f) {
        _isSolved = true;
        // While a finger is still dragging, the state stays Shaking, and this block repeats each
        // frame until the drag ends.
        if (!_touchInput.IsDragging) {
          _state = PhotoState.Viewing;
        }
      }

      // Clearing at the end of Update allows only one state change from touch callbacks per frame.
      _hasTapped = false;
    }

    private void OnDotTap() {
      if (!InputEnabled) return;
      if (_hasTapped) return;

      if (_state == PhotoState.Hidden) {
        HapticFeedback.Trigger(HapticFeedbackPattern.ImpactMedium);
        _polaroid.ShowFirst();
        if (OnPhotoExpandedEvent != null) {
          OnPhotoExpandedEvent(this);
        }
        _state = PhotoState.Shaking;
        _hasTapped = true;
      }
    }

    private void OnDismissTouch(TouchInfo touch) {
      if (!InputEnabled) return;
      if (_hasTapped) return;

      // Any touch while Viewing dismisses the photo. The touch is stored so the same finger's tap
      // cannot immediately re-show it.
      if (_state == PhotoState.Viewing) {
        _polaroid.Dismiss(OnPolaroidShowAnimationEnd);
        if (OnPhotoDismissedEvent != null) {
          OnPhotoDismissedEvent(this);
        }
        _state = PhotoState.Pinned;
        _hasTapped = true;
        _dismissTouch = touch;
      }
    }

    private void OnDismissRelease(TouchInfo touch) {
      if (_dismissTouch != null && _dismissTouch.fingerId == touch.fingerId) {
        // The clear is delayed by a frame, so a tap delivered with this same release still finds
        // `_dismissTouch` set and is ignored.
        FrameDelayedCallback(() => _dismissTouch = null);
      }
    }

    private void OnPolaroidTap(TouchInfo touch) {
      if (!InputEnabled) return;
      if (_hasTapped) return;

      // Ignore if the last dismiss touch is still active:
      if (_dismissTouch != null) return;

      // Only a pinned photo can be re-expanded. Tapping while Shaking or Viewing does nothing
      // here.
      if (_state == PhotoState.Pinned) {
        _polaroid.ShowAgain();
        if (OnPhotoExpandedEvent != null) {
          OnPhotoExpandedEvent(this);
        }
        _state = PhotoState.Viewing;
        _hasTapped = true;
      }
    }

    private void OnTouchShake() {
      if (_state == PhotoState.Shaking) {
        // Touch shakes don't call `_polaroid.Shake`, because the drag itself already moves the
        // polaroid.
        _fadeValue = Mathf.Clamp01(_fadeValue + 1f / NUMBER_OF_TOUCH_SHAKES);

        if (OnPhotoShakeEvent != null) {
          OnPhotoShakeEvent(this);
        }
      }
    }

    private void OnGyroShake() {
      if (_state == PhotoState.Shaking) {
        _fadeValue = Mathf.Clamp01(_fadeValue + 1f / NUMBER_OF_GYRO_SHAKES);
        // A gyro shake also jolts the polaroid toward the tilt direction.
        _polaroid.Shake();

        if (OnPhotoShakeEvent != null) {
          OnPhotoShakeEvent(this);
        }
      }
    }

    /// <summary>
    /// Dragging moves the polaroid only while Shaking. In other states, drag and drag-end are
    /// ignored.
    /// </summary>
    private void OnDrag(Vector2 position) {
      if (_state == PhotoState.Shaking) {
        _polaroid.SetDrag(position);
      }
    }

    private void OnDragEnd() {
      if (_state == PhotoState.Shaking) {
        _polaroid.ReturnToIdle();
      }
    }

    private void OnPolaroidShowAnimationEnd() {
      // Runs when the dismiss tween finishes, hiding the dot for the rest of the puzzle.
      _dot.gameObject.SetActive(false);
    }

    /// <inheritdoc cref="AbstractPuzzle.OnPuzzleComplete"/>
    protected override void OnPuzzleComplete() {
      base.OnPuzzleComplete();

      // The caption appears 1 s after completion and fades in linearly over 2 s.
      StartCoroutine(Coroutine_FadeCaption());

      if (_sfxComplete != null) {
        _sfxComplete.Play();
      }

      _polaroid.Flash();
    }

    private IEnumerator Coroutine_FadeCaption() {
      yield return new WaitForSeconds(1f);

      yield return Easing.TweenValue(0f, 1f, 2f, Easing.Type.Linear, _polaroid.SetCaptionAlpha);
    }
  }
}
