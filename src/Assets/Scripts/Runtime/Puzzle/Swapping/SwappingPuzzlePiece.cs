/*
 * A puzzle piece that the player taps, or drags onto another piece, to ask for a swap. The piece
 * never swaps itself: it raises OnSelectEvent and the owning SwappingPuzzle decides what happens.
 * Awake caches components, subscribes to the Touchable events and adds a LineBorder child. PreInit
 * must then hand over the puzzle before the first Update, because nearly every member reads
 * _puzzle. Each frame, Update eases the transform toward the target _position unless a drag holds
 * it, sways and scales the piece by how selected it is, and clears its flash value. After that, a
 * dragging piece's LateUpdate sets the flash on the piece under the finger as a drop hint.
 */
using UnityEngine;

namespace Puzzles.Swapping {
    [RequireComponent(typeof(Touchable))]
    public class SwappingPuzzlePiece : AbstractMonoBehaviour {
        private const string FLASH_PROPERTY_NAME = "_FlashValue";

        public delegate void OnSelectHandler(SwappingPuzzlePiece piece);
        public event OnSelectHandler OnSelectEvent;

        public bool IsSolved {
            get {
                // Compares the target position, not the animated transform, with the spot recorded
                // at Awake. With a threshold of 0.05, a target 0.03 away already counts as solved
                // while the piece is still moving there.
                return Vector2.Distance(Position, _startPosition) <= _puzzle.solvedDistanceThresshold;
            }
        }
        public bool IsSelected {
            get {
                // Selection state lives in the puzzle, not in the piece.
                return _puzzle.IsPuzzleSelected(this);
            }
        }

        public string ID {
            get {
                return _metadata.ID;
            }
        }

        public Vector3 StartPosition {
            get {
                return _startPosition;
            }
        }

        public Vector2 Position {
            get { 
                return _position; 
            }
            // Only x and y are written, so the hover depth that CalculateHover keeps in
            // _position.z survives.
            set {
                _position.x = value.x;
                _position.y = value.y;
            }
        }
        public bool IsDragging {
            get {
                return _currentTouch != null;
            }
        }

        private Touchable _touchable;
        private ImageSlicerMetadata _metadata;
        private MeshRenderer _renderer;
        private Collider2D _collider;
        private SwappingPuzzle _puzzle;

        private Vector2 _startPosition;

        /// <summary>
        /// Target local position that Update eases the transform toward; z carries the hover depth.
        /// </summary>
        private Vector3 _position;
        private Vector3 _scale;
        private float _rotation;
        /// <summary>
        /// Running clock for the selection sway.
        /// </summary>
        private float _time;

        /// <summary>
        /// Blend from 0 (rest pose) to 1 (selected pose), eased over time rather than switched.
        /// </summary>
        private float _selectionInfluence;
        private LineBorder _border;

        private TouchInfo _currentTouch;
        /// <summary>
        /// Offset between the finger's world point and the target at drag start, so the piece keeps
        /// its grip point instead of jumping under the finger.
        /// </summary>
        private Vector2 _dragOffset;

        /// <summary>Mono.Behaviour: Awake</summary>
        protected override void Awake() {
            base.Awake();

            _touchable = GetComponent<Touchable>();
            _metadata = GetComponent<ImageSlicerMetadata>();
            _renderer = GetComponent<MeshRenderer>();
            _collider = GetComponent<Collider2D>();
            // The local position at Awake is the solution spot that IsSolved and Solve use.
            _startPosition = transform.localPosition;

            _touchable.OnTapEvent += OnTap;
            _touchable.OnDragBeginEvent += OnDragBegin;
            _touchable.OnDragEvent += OnDrag;
            _touchable.OnDragEndEvent += OnDragEnd;
            _touchable.OnDropEvent += OnDrop;

            // The border is sized once from the renderer bounds at Awake and nudged -0.001 on z so
            // it does not share the piece's depth.
            _border = LineBorder.Create(_renderer.bounds.size);
            _border.transform.SetParent(transform, false);
            _border.transform.SetLocalPosition(z: -0.001f);
        }

        /// <summary>Mono.Behaviour: Start</summary>
        protected override void Start() {
            base.Start();
        }

        /// <summary>Initializes this gameobject's variables as per the puzzle's values.</summary>
        /// <param name="puzzle">Contextual puzzle component</param>
        public void PreInit(SwappingPuzzle puzzle) {
            _puzzle = puzzle;
            // Sets the shared material; the first read of _renderer.material in Update gives this
            // renderer its own copy, so flash values stay per piece.
            GetComponent<Renderer>().sharedMaterial = puzzle.PuzzleMaterial;
        }
        /// <summary>Gets the scaled and positioned values from the gameobject.</summary>
        /// <param name="puzzle">Contextual puzzle component</param>
        public void SetPosition(SwappingPuzzle puzzle) {
            // Adopts the current transform position as the target, so call it after the piece has
            // been laid out, or Update eases it back.
            _position = transform.localPosition;
        }

        /// <summary>Computes this puzzle piece's movement, rotation and scaling.</summary>
        protected override void Update() {
            base.Update();
            CalculateRotateAndScale();
            if (!IsDragging) {
                // Each frame covers LocalDeltaTime * pieceMoveSpeed of the remaining gap; at speed
                // 10 and 0.016 s that is 16%.
                transform.localPosition = Vector3.Lerp(transform.localPosition, _position, LocalDeltaTime * _puzzle.pieceMoveSpeed);
            }
            // PingPong over selectionRotationTime, normalised to 0..1 and sine-eased, swings the
            // angle between -selectionRotation and +selectionRotation. With a period of 1 and
            // _time 1.5: ping-pong 0.5 → ease 0.5 → angle 0.
            _rotation = Mathf.Lerp(-_puzzle.selectionRotation, _puzzle.selectionRotation, Easing.Ease(Easing.Type.SineInOut, 0f, 1f, Mathf.PingPong(_time, _puzzle.selectionRotationTime) / _puzzle.selectionRotationTime));
            _time += LocalDeltaTime;
            // If the input manager sees no touch but a drag is still held, the drag is released
            // here as in OnDragEnd.
            if (!TouchInputManager.Instance.IsTouching && _currentTouch != null) {
                _currentTouch = null;
                _dragOffset = Vector2.zero;
                _collider.enabled = true;
            }
            // Keeps the hit area at the target position while the visible transform lags behind
            // it.
            _collider.offset = _position - transform.localPosition;
            // Cleared every frame; a dragging piece's LateUpdate, which runs after all Updates,
            // sets it again on the piece it hovers.
            _renderer.material.SetFloat(FLASH_PROPERTY_NAME, 0f);
        }
        protected override void LateUpdate() {
            base.LateUpdate();

            if (IsDragging) {
                // The pointer raycast can reach the piece underneath because this piece's collider
                // is off during the drag.
                var overItem = _currentTouch.pointerData.pointerCurrentRaycast.gameObject;
                if (overItem != null) {
                    var overItemPuzzle = overItem.GetComponent<SwappingPuzzlePiece>();
                    if (overItemPuzzle != null && overItemPuzzle != this) {
                        overItemPuzzle._renderer.material.SetFloat(FLASH_PROPERTY_NAME, _puzzle.dropIndicatorFadeValue);
                    }
                }
            }
        }
        /// <summary>Snaps puzzle piece to solution.</summary>
        public void Solve() {
            // Only moves the target; Update animates the piece there.
            Position = StartPosition;
        }

        private void CalculateRotateAndScale() {
            // Eases toward 1 while selected and toward 0 otherwise, at selectionInfluenceSpeed.
            _selectionInfluence = Mathf.Lerp(_selectionInfluence, IsSelected ? 1 : 0, LocalDeltaTime * _puzzle.selectionInfluenceSpeed);
            CalculateHover();
            transform.localRotation = Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(new Vector3(0, 0, _rotation)), _selectionInfluence);
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * _puzzle.selectionScale, _selectionInfluence);
        }

        private void CalculateHover() {
            // Lifts the piece while it is selected, or while it is more than the threshold from
            // its target, so moving pieces pass over the others.
            _position.z = (IsSelected || Vector2.Distance(transform.localPosition, _position) > _puzzle.selectionHoverDistanceThresshold) ? _puzzle.selectionHoverDistance : 0;
        }
        /// <summary>
        /// A tap selects only if the puzzle is enabled, the piece is not locked as solved, and no
        /// piece is being dragged.
        /// </summary>
        private void OnTap(TouchInfo touch) {
            if (!_puzzle.enabled)
                return;
            if (_puzzle.lockSolved && IsSolved)
                return;
            if (_puzzle.IsDraggingAnyPiece)
                return;
            OnSelectEvent?.Invoke(this);
        }
        private void OnDragBegin(TouchInfo touch) {
            if (!_puzzle.enabled)
                return;
            if (_puzzle.lockSolved && IsSolved)
                return;
            if (_currentTouch == null) {
                // Cast to Vector2, so only the x/y offset is kept.
                _dragOffset = (Vector2)(LevelCamera.Instance.Camera.ScreenToWorldPoint(touch.position) - _position);
                _currentTouch = touch;
                // Turns off its own collider so the drop target under the finger can be found.
                _collider.enabled = false;
            }
        }
        private void OnDrag(TouchInfo touch) {
            if (!_puzzle.enabled)
                return;
            if (_puzzle.lockSolved && IsSolved)
                return;
            // Only the finger that began the drag moves the piece.
            if (_currentTouch != null && _currentTouch.fingerId == touch.fingerId) {
                transform.localPosition = (Vector3)((Vector2)LevelCamera.Instance.Camera.ScreenToWorldPoint(touch.position) - _dragOffset);
                // Depth grows with finger id so simultaneous drags stack: finger 0 gets the hover
                // distance, finger 1 twice that.
                transform.localPosition = transform.localPosition.Set(z: _puzzle.selectionHoverDistance * (_currentTouch.fingerId + 1));
                // Keeps the latest touch so LateUpdate reads the current raycast.
                _currentTouch = touch;
            }
        }
        private void OnDragEnd(TouchInfo touch) {
            // Has no enabled or solved checks, so a drag can always be released.
            if (_currentTouch != null && _currentTouch.fingerId == touch.fingerId) {
                _currentTouch = null;
                _dragOffset = Vector2.zero;
                _collider.enabled = true;
            }
        }
        private void OnDrop(TouchInfo touch) {
            // Drops on anything that is not a piece are ignored.
            var piece = touch.dropTarget.GetComponent<SwappingPuzzlePiece>();
            if (piece == null) {
                return;
            }
            // Snaps the target out of its selected pose; this runs before the enabled checks, so
            // it happens even when the puzzle is off.
            piece._selectionInfluence = 0;

            if (!_puzzle.enabled)
                return;
            if (_puzzle.lockSolved && IsSolved)
                return;
            // Raises selection for this piece and then for the target, as if both had been tapped
            // in turn.
            if (OnSelectEvent != null) {
                OnSelectEvent(this);
                OnSelectEvent(piece);
            }
        }

        /// <summary>
        /// Toggles both touch input and hit testing; either component may be missing.
        /// </summary>
        internal void SetInteractionEnabled(bool enabled) {
            if (_touchable != null) {
                _touchable.enabled = enabled;
            }
            if (_collider != null) {
                _collider.enabled = enabled;
            }
        }
        /// <summary>
        /// Call again after the puzzle's outline thickness changes.
        /// </summary>
        internal void UpdateBorderThickness() {
            _border.Thickness = _puzzle.PieceOutlineThickness;
        }
        /// <summary>
        /// Call again after the puzzle's outline colour changes.
        /// </summary>
        internal void UpdateBorderColor() {
            _border.Color = _puzzle.PieceOutlineColor;
        }
    }
}
