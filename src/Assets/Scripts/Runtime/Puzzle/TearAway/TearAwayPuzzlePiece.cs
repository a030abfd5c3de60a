/*
 * A piece the player drags away from its rest spot to tear it off. A drag that ends farther than
 * the puzzle's DragDistance from the Awake position marks it solved, asks the puzzle to check all
 * pieces, fades the sprite out over one second and disables the collider. A shorter drag eases the
 * piece back over one second. Update writes _localPosition and _depth to the transform every
 * frame, so any position change must land in those fields or it is overwritten. Init must run
 * before any drag, since DragDistance and GetWorldPoint read the puzzle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Puzzles.TearAway {
    [RequireComponent(typeof(Touchable))]
    public class TearAwayPuzzlePiece : AbstractMonoBehaviour {
        /// <summary>
        /// Static pieces sit at +HOVER_DEPTH, a dragged piece at -HOVER_DEPTH, and all others at 0.
        /// </summary>
        private const float HOVER_DEPTH = 0.1f;

        private Touchable _touchable;
        private Collider2D _collider;
        private TearAwayPuzzle _puzzle;
        private TouchInfo _draggingTouch;
        private Vector2 _dragOffset;

        private Vector2 _localPosition;
        private Vector2 _initialPosition;

        private bool _solved;
        private float _depth;
        private SpriteRenderer _sprite;

        /// <summary>Gets if this piece is solved or not.</summary>
        public bool IsSolved {
            get {
                return _solved;
            }
        }
        private bool IsDragging {
            get {
                return _draggingTouch != null;
            }
        }

        /// <summary>Mono.Behaviour: Awake</summary>
        protected override void Awake() {
            base.Awake();

            _touchable = GetComponent<Touchable>();
            _collider = GetComponent<Collider2D>();
            _sprite = GetComponentInChildren<SpriteRenderer>();
            _touchable.OnDragBeginEvent += OnDragBegin;
            _touchable.OnDragEvent += OnDrag;
            _touchable.OnDragEndEvent += OnDragEnd;
            _initialPosition = transform.localPosition;
            _localPosition = _initialPosition;
        }

        protected override void Update() {
            base.Update();
            transform.SetLocalPosition(x: _localPosition.x, y: _localPosition.y, z: _depth);
            // If the drag end was missed and no touch remains, ends the drag as if the finger
            // lifted.
            if (IsDragging && !TouchInputManager.Instance.IsTouching) {
                OnDragEnd(_draggingTouch);
            }
        }

        internal void Init(TearAwayPuzzle puzzle) {
            _puzzle = puzzle;
        }
        internal void SetStatic() {
            // Static pieces take no hits and stay at the hover depth.
            _depth = HOVER_DEPTH;
            _collider.enabled = false;
        }

        private void OnDragBegin(TouchInfo touch) {
            // One finger at a time, and a torn-off piece cannot be grabbed again.
            if (_draggingTouch != null) {
                return;
            }
            if (_solved) {
                return;
            }
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);
            _draggingTouch = touch;
            // Offset from the piece to where the finger first touched, both on the puzzle plane.
            _dragOffset = GetWorldPoint(touch.startPosition) - (Vector2)transform.position;
            _depth = -HOVER_DEPTH;
        }
        private void OnDrag(TouchInfo touch) {
            if (_draggingTouch == null || touch.fingerId != _draggingTouch.fingerId) {
                return;
            }
            // Rebuilds the current screen point from the start position plus the total movement.
            var touchPosition = touch.startPosition + touch.lifetimeDeltaPosition;
            var dragPosition = (Vector3)(GetWorldPoint(touchPosition) - _dragOffset);
            // Keeps the current z; depth is set by Update from _depth.
            dragPosition.z = transform.position.z;
            transform.position = dragPosition;
            _localPosition.x = transform.localPosition.x;
            _localPosition.y = transform.localPosition.y;
        }
        private void OnDragEnd(TouchInfo touch) {
            if (_draggingTouch == null) {
                return;
            }
            if (touch.fingerId != _draggingTouch.fingerId) {
                return;
            }
            _draggingTouch = null;
            // Distance is measured in local x/y. With DragDistance 0.1, ending 0.15 away tears the
            // piece off and 0.05 away sends it back.
            if (!_solved && Vector2.Distance(_initialPosition, _localPosition) > _puzzle.DragDistance) {
                _solved = true;
                _puzzle.CheckSolution();
                // _solved is set before CheckSolution, so this piece already counts.
                StartCoroutine(coroutine_Disintegrate());
                _collider.enabled = false;
            } else if (!_solved) {
                StartCoroutine(coroutine_MoveBack());
            }
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
            _depth = 0;
        }

        /// <summary>
        /// Ends the given touch, or the current drag when none is given, and warns if there is
        /// neither.
        /// </summary>
        private void CancelTouch(TouchInfo touch = null) {
            if (touch == null) {
                if (_draggingTouch == null) {
                    Debug.LogWarning($"Can't cancel touch; no touch data", this);
                    return;
                }
                touch = _draggingTouch;
            }
            OnDragEnd(touch);
        }

        public Vector2 GetWorldPoint(Vector2 screenPoint) {
            var distance = 0f;
            Ray ray = LevelCamera.Instance.Camera.ScreenPointToRay(screenPoint);
            // Projects the screen point onto the puzzle plane. If the ray misses it, falls back to
            // ScreenToWorldPoint at the camera-to-puzzle z distance.
            if (_puzzle.Plane.Raycast(ray, out distance)) {
                return ray.GetPoint(distance);
            }

            var test = (Vector2)LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, _puzzle.transform.position.z - LevelCamera.Instance.Camera.transform.position.z));
            return test;
        }

        private IEnumerator coroutine_Disintegrate() {
            var start = Time.time;
            while (Time.time < start + 1f) {
                // t runs from 0 to 1 over one second; alpha is 1 - t.
                var t = Mathf.InverseLerp(start, start + 1f, Time.time);
                _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 1f - t);
                yield return null;
            }
            // The last loop frame may stop short of zero, so alpha is forced to 0 at the end.
            _sprite.color = _sprite.color.ToAlpha(0f);
        }
        private IEnumerator coroutine_MoveBack() {
            var start = Time.time;
            var startPosition = _localPosition;
            while (Time.time < start + 1f) {
                // A new drag stops the return and leaves the piece where the finger has it.
                if (IsDragging) {
                    yield break;
                }
                var t = Mathf.InverseLerp(start, start + 1f, Time.time);
                _localPosition = Easing.Vector2Ease(Easing.Type.QuartOut, startPosition, _initialPosition, t);
                yield return null;
            }
            // Exact snap once the second is up.
            _localPosition = _initialPosition;
        }
    }
}
