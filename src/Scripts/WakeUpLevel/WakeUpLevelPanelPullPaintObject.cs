/*
 * Lets the player pull an object with one touch along a short track from its start position; the
 * track's direction can swing within ±_arcSize degrees to follow the finger. OnTouchBegin claims a
 * single touch, and OnDrag turns that touch into an angle and a fraction _dragValue along the
 * track. Update places the object at that fraction. Releasing past DRAG_VALUE_THRESSHOLD locks the
 * object, tweens it to the track end and then invokes OnCompleteAction; releasing short hands
 * _dragValue back to Update.
 */
namespace Levels.WakeUp {
    using System;
    using System.Collections;
    using UnityEngine;
    using Levels.Minigames.Electronic;
    public class WakeUpLevelPanelPullPaintObject : AbstractMonoBehaviour {
        public const float DRAG_VALUE_THRESSHOLD = 0.5f;
        /// <summary>
        /// Track length in world units: _endPosition lies this far from _startPosition, so a
        /// _dragValue of 1 means a 0.25 unit pull.
        /// </summary>
        public const float DRAG_VALUE_MAX = 0.25f;

        [SerializeField]
        private Touchable _touchable;
        /// <summary>
        /// Degrees around z added to transform.right to give the track's base direction.
        /// </summary>
        [SerializeField]
        private float _direction;
        /// <summary>
        /// Maximum swing in degrees on either side of the base direction.
        /// </summary>
        [SerializeField]
        private float _arcSize;

        public float Direction {
            get {
                return _direction;
            }
        }

        public float ArcSize {
            get {
                return _arcSize;
            }
        }

        [Header("Audio")]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _sfx;

        /// <summary>
        /// The one touch currently driving the object, or null when none is held.
        /// </summary>
        private TouchInfo _touch;
        private float _dragValue;
        private float _dragAngle;
        /// <summary>
        /// Offset from the touch point to the object, kept so the object does not jump to the
        /// finger.
        /// </summary>
        private Vector2 _touchOffset;
        private Vector3 _startDirection;
        private Vector3 _startPosition;
        /// <summary>
        /// Track end for the current _dragAngle. It is recomputed on each read, so changing the
        /// angle moves the end point.
        /// </summary>
        private Vector3 _endPosition {
            get {
                return _startPosition + (Quaternion.Euler(0f, 0f, _dragAngle) * _startDirection) * DRAG_VALUE_MAX;
            }
        }
        private bool _isComplete;

        public Action OnCompleteAction;
        private bool _started;

        protected override void Awake () {
            base.Awake();
            _touchable.OnTouchBeginEvent += OnTouchBegin;
            _touchable.OnDragEvent += OnDrag;
            _touchable.OnTouchEndEvent += OnTouchEnd;
            // Track origin and base direction are taken once here, so later movement of the object
            // does not move the track.
            _startPosition = transform.position;
            _startDirection = Quaternion.Euler(0f, 0f, _direction) * transform.right;
        }

        protected override void Update () {
            base.Update();
            if (!_isComplete) {
                // MathUtils.FrameLerp changes _dragValue only while no touch holds the object and
                // before completion. During a touch OnDrag sets it, and after completion the tween
                // does.
                if (_touch == null) {
                    _dragValue = MathUtils.FrameLerp(_dragValue, 0.3f);
                }
            }
            // Vector3.Lerp clamps its factor to 0..1, so a drag beyond the track end keeps the
            // object at the end.
            transform.position = Vector3.Lerp(_startPosition, _endPosition, _dragValue);
        }

        private void OnTouchBegin (TouchInfo touch) {
            if (_isComplete) {
                return;
            }
            // A second finger is ignored while one touch is held.
            if (_touch != null) {
                return;
            }
            _touch = touch;
            _touchOffset = _touchable.transform.position - (Vector3)GetTouchPosition(touch.position);
            if (_sfx != null) {
                _sfx.Play();
            }
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactMedium);
        }

        private void OnTouchEnd (TouchInfo touch) {
            if (_isComplete) {
                return;
            }
            // Only the touch that began the drag can end it.
            if (_touch != touch) {
                return;
            }
            _touch = null;
            // A release beyond half the track counts as a pull. The touchable is disabled so no
            // new drag can start during the tween.
            if (_dragValue > DRAG_VALUE_THRESSHOLD) {
                _isComplete = true;
                _touchable.enabled = false;
                StartCoroutine(coroutine_Complete());
            }
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
        }

        private void OnDrag (TouchInfo touch) {
            Vector3 touchPosition = (Vector3)GetTouchPosition(touch.position) + (Vector3)_touchOffset;
            Vector3 dy = touchPosition - _startPosition;
            dy.Normalize();
            // Angle about the object's forward axis from the base direction to the touch, clamped
            // to the arc. The projection below uses it through _endPosition.
            _dragAngle = Vector3.SignedAngle(_startDirection, dy, transform.forward);
            _dragAngle = Mathf.Clamp(_dragAngle, -_arcSize, _arcSize);
            // Projects the touch onto the track. Negative values, from a touch behind the start,
            // are floored at 0. Values above 1 are left for Update's clamped Lerp.
            _dragValue = InverseLerp(_startPosition, _endPosition, touchPosition);
            if (_dragValue < 0) {
                _dragValue = 0;
            }
        }

        /// <summary>
        /// Converts a screen point to world space at the touchable's depth from the camera, so the
        /// result lies on the object's plane. Returning a Vector2 drops z.
        /// </summary>
        private Vector2 GetTouchPosition (Vector2 touchPosition) {
            float zDepth = _touchable.transform.position.z - LevelCamera.Instance.Camera.transform.position.z;
            Vector3 rawTouchPosition = new Vector3();
            rawTouchPosition = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, zDepth));
            return rawTouchPosition;
        }

        /// <summary>
        /// Unclamped projection factor of value onto a→b. Example: a at the origin, b at (0.25,0,0)
        /// and value at (0.2,0.1,0) give 0.05 / 0.0625 = 0.8.
        /// </summary>
        private static float InverseLerp(Vector3 a, Vector3 b, Vector3 value) {
            Vector3 lhs = b - a;
            Vector3 rhs = value - a;
            return Vector3.Dot(rhs, lhs) / Vector3.Dot(lhs, lhs);
        }

        /// <summary>
        /// Eases from the release position to the track end over 0.5 seconds before notifying
        /// listeners.
        /// </summary>
        private IEnumerator coroutine_Complete () {
            float initialDragValue = _dragValue;
            yield return Easing.TweenValue(initialDragValue, 1f, 0.5f, Easing.Type.QuadOut, (float value) => {
                _dragValue = value;
            });
            if (OnCompleteAction != null) {
                OnCompleteAction();
            }
        }
    }
}
