/*
 * Simulates a hinged flap that the player swings about its local Y axis by dragging. A horizontal
 * drag sets a per-frame velocity. After release, a gravity term eases toward ±7: it pulls the flap
 * back to 0 degrees while it is within 90 degrees of rest, and drives it out toward ±180 beyond
 * that. The side the flap was released on clamps it so it cannot swing through to the other half.
 * A quick tap near rest instead runs a short coroutine swing that pauses Update's integration
 * until the flap is back at 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Puzzles.Flip
{
    [RequireComponent(typeof(BoxCollider))]
	public class FlipPuzzleFlap : AbstractMonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler {

        /// <summary>
        /// Rotation magnitude in degrees that divides the two resting states: below it gravity
        /// returns the flap to 0, above it gravity drives it toward MAX_ROTATION.
        /// </summary>
        private const float STATE_ROTATION_THRESSHOLD = 90;
        private const float MAX_ROTATION = 180;
        private const float VELOCITY_FALLOFF_SPEED = 5;
        private const float VELOCITY_THRESHOLD = 0.01f;
        private const float GRAVITY_MAX = 7;
        private const float GRAVITY_LERP_SPEED = 1;
        private const float GRAVITY_INTERACTION_DELAY = 0;
        /// <summary>
        /// Seconds between pointer down and pointer up below which a release counts as a tap.
        /// </summary>
        private const float TAP_TOUCH_TIME_THRESHOLD = 0.3f;

        [SerializeField]
        private float _rotationStrength = 200;

        public float Rotation {
            get {
                return _rotation;
            }
        }

        /// <summary>
        /// Solved means turned past 90 degrees either way, not held, and with drag velocity nearly
        /// spent; gravity is not part of the check.
        /// </summary>
        public bool IsSolved {
            get {
                return Mathf.Abs(_rotation) > STATE_ROTATION_THRESSHOLD && !_interacting && Mathf.Abs(_velocity) < VELOCITY_THRESHOLD;
            }
        }

        /// <summary>
        /// Reads and writes the required BoxCollider, which pointer raycasts must hit for the drag
        /// and tap handlers to fire.
        /// </summary>
        public bool InputEnabled {
            get {
                return _collider.enabled;
            }
            set {
                _collider.enabled = value;
            }
        }

        private BoxCollider _collider;
        /// <summary>
        /// 0 while held, which allows the full ±180 range; otherwise the sign of the rotation at
        /// release, which limits Update's clamp to that half.
        /// </summary>
        private int _side;
        private float _rotation;
        private float _velocity;
        private float _gravity;
        private float _lastInteractionTime;
        private float _pointerDownTime;
        private bool _interacting;
        private bool _isAnimating;
        private IEnumerator _nudgeAnimation;

        protected override void Awake() {
            base.Awake();
            _collider = GetComponent<BoxCollider>();
        }

        protected override void Update() {
            // While the nudge coroutine runs, it alone writes _rotation and the transform.
            if (_isAnimating) {
                return;
            }

            // Velocity and gravity are added once per frame as they stand, not multiplied by frame
            // time.
            _rotation += _velocity;
            _rotation += _gravity;
            
            // Gravity acts only after release. Example: at rotation 40 it eases toward -7 and
            // pulls the flap down to 0; at -120 it eases toward -7 and drives the flap on toward
            // -180.
            if (!_interacting && Time.time - _lastInteractionTime > GRAVITY_INTERACTION_DELAY) {
                if (_rotation < 0) {
                    if (_rotation > -STATE_ROTATION_THRESSHOLD) {
                        // With LocalDeltaTime 0.02, gravity covers 2% of the gap to its target
                        // each frame.
                        _gravity = Mathf.LerpUnclamped(_gravity, GRAVITY_MAX, LocalDeltaTime * GRAVITY_LERP_SPEED);
                    }
                    else {
                        _gravity = Mathf.LerpUnclamped(_gravity, -GRAVITY_MAX, LocalDeltaTime * GRAVITY_LERP_SPEED);
                    }
                }
                else if (_rotation < STATE_ROTATION_THRESSHOLD) {
                    _gravity = Mathf.LerpUnclamped(_gravity, -GRAVITY_MAX, LocalDeltaTime * GRAVITY_LERP_SPEED);
                }
                else {
                    _gravity = Mathf.LerpUnclamped(_gravity, GRAVITY_MAX, LocalDeltaTime * GRAVITY_LERP_SPEED);
                }
            }

            // Example: a release at 30 gives _side 1, so gravity pulls toward 0 but the clamp to
            // [0, 180] stops it there instead of letting it cross to negative angles.
            if (_side == 0) {
                _rotation = Mathf.Clamp(_rotation, -MAX_ROTATION, MAX_ROTATION);
            }
            else if (_side < 0) {
                _rotation = Mathf.Clamp(_rotation, -MAX_ROTATION, 0);
            }
            else {
                _rotation = Mathf.Clamp(_rotation, 0, MAX_ROTATION);
            }

            if (Mathf.Abs(_rotation) > MAX_ROTATION) {
                _velocity = 0;
                _gravity = 0;
            }

            // Each frame, velocity loses a 5 × LocalDeltaTime share of itself, so a fling coasts
            // briefly after the drag ends.
            _velocity = Mathf.Lerp(_velocity, 0, VELOCITY_FALLOFF_SPEED * LocalDeltaTime);

            transform.localEulerAngles = new Vector3(0, _rotation, 0);
        }

        public void OnPointerDown(PointerEventData eventData) {
            // Grabbing cancels a running nudge and drops accumulated gravity so that only the drag
            // moves the flap.
            StopNudge();
            _gravity = 0;
            _interacting = true;
            _side = 0;
            _pointerDownTime = Time.time;
        }

        public void OnPointerUp(PointerEventData eventData) {
            bool tap = _pointerDownTime > Time.time - TAP_TOUCH_TIME_THRESHOLD;
            // Taps are accepted only while the flap is within 50 degrees of rest.
            bool validSide = Mathf.Abs(_rotation) < STATE_ROTATION_THRESSHOLD - 40;

            if (tap && validSide && !_isAnimating) {
                RaycastResult result = eventData.pointerCurrentRaycast;

                // A hit left of the flap's pivot in world X swings it to +30 degrees; otherwise it
                // swings to -30.
                OnTap(result.worldPosition.x < transform.position.x);
            }

            _interacting = false;
            _lastInteractionTime = Time.time;
            // A rotation of exactly 0 picks side -1.
            _side = _rotation > 0 ? 1 : -1;
        }

        public void OnDrag(PointerEventData eventData) {

            // Example: a 96-pixel rightward drag on a 1920-wide screen gives 0.05, so velocity
            // becomes -10 degrees per frame at the default strength of 200; each drag event
            // replaces the velocity rather than adding to it.
            float normalized = GetNormalizedDelta(eventData.delta).x;
            _velocity = normalized * -1 * _rotationStrength;
        }

        private void OnTap(bool direction) {
            Debug.Log("Tapping");
            StopNudge();
            _nudgeAnimation = NudgeAnimation(direction);
            StartCoroutine(_nudgeAnimation);
        }

        private Vector2 GetNormalizedDelta(Vector2 delta) {
            return new Vector2(delta.x / Screen.width, delta.y / Screen.height);
        }

        private void StopNudge() {
            // The flag is cleared here because a stopped coroutine never reaches its own reset.
            _isAnimating = false;

            if (_nudgeAnimation != null) {
                StopCoroutine(_nudgeAnimation);
            }
        }

        /// <summary>
        /// Eases from the current rotation out to ±30 degrees over 0.25 seconds, then back to 0
        /// over another 0.25 seconds, writing the transform itself because Update is paused.
        /// </summary>
        private IEnumerator NudgeAnimation(bool direction) {
            _isAnimating = true;

            float start = Time.time;
            float end = Time.time + 0.25f;
            float initialRotation = _rotation;
            float swingRotation = 30;

            if (!direction) {
                swingRotation *= -1;
            }

            while (Time.time < end) {
                float t = Mathf.InverseLerp(start, end, Time.time);

                _rotation = Mathf.Lerp(initialRotation, swingRotation, Easing.Ease(Easing.Type.SineOut, 0, 1, t));
                transform.localEulerAngles = new Vector3(0, _rotation, 0);

                yield return null;
            }

            start = Time.time;
            end = Time.time + 0.25f;

            while (Time.time < end) {
                float t = Mathf.InverseLerp(start, end, Time.time);

                _rotation = Mathf.Lerp(swingRotation, 0, Easing.Ease(Easing.Type.SineIn, 0, 1, t));
                transform.localEulerAngles = new Vector3(0, _rotation, 0);

                yield return null;
            }

            // The loops exit on time before t reaches 1, so the exact rest angle is forced here.
            _rotation = 0;
            transform.localEulerAngles = new Vector3(0, _rotation, 0);

            _isAnimating = false;
        }
    }
}
