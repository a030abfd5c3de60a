/*
 * Drives one jigsaw piece: taps rotate it, drags move it across the puzzle plane, and each
 * LateUpdate eases the transform toward a stored local position, hover depth and target angle,
 * pulling it back inside bounds when that is enabled. After a drag ends or an animated rotation
 * settles, CheckSolution merges close neighbors and decides whether the piece sits at its solution
 * offset. Merging reparents the absorbed piece under the absorbing one and disables it, and its
 * drag and rotate input is then forwarded to that parent, so a group moves as one. Nearly every
 * setting is read from the owning JigsawPuzzle, and Awake already reads RotationIncrement, so the
 * puzzle must be assigned before this component awakens.
 */
namespace Puzzles.Jigsaw
{
    using DialogueBoxUI = Systems.DialogueBox.DialogueBoxUI;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// SelectionBase makes editor clicks on child renderers select this object; Touchable supplies
    /// the tap and drag events wired up in Awake.
    /// </summary>
    [SelectionBase, RequireComponent(typeof(Touchable), typeof(ImageSlicerMetadata))]
    public class JigsawPuzzlePiece : AbstractMonoBehaviour
    {
        /// <summary>
        /// Pieces that border this one in the finished picture. RegisterChild appends the absorbed
        /// piece's neighbors, so the list grows as groups form.
        /// </summary>
        [SerializeField]
        private List<JigsawPuzzlePiece> _neighbors;

        /// <summary>
        /// Marker transform: its negated local position is the solved local position, and its world
        /// position is what neighbors compare when deciding whether to merge.
        /// </summary>
        [SerializeField]
        private Transform _solutionChild;

        /// <summary>
        /// Raised on the absorbing piece as (parent, child) at the end of RegisterChild; Awake
        /// subscribes HandlePieceMerge to it.
        /// </summary>
        public PieceMergeAction OnPieceMerge;

        /// <summary>
        /// Raised by CheckSolution only when _positionSolved turns from false to true, never on
        /// repeated checks.
        /// </summary>
        public PieceAction OnPieceSolve;
        public PieceAction OnPiecePickUp;
        public PieceAction OnPiecePutDown;

        /// <summary>
        /// When enabled, its value replaces the puzzle-wide snapToPosition for this piece alone.
        /// </summary>
        public ToggleBool overrideSnapToPosition;

        private Touchable _touchable;
        private Renderer _renderer;

        private JigsawPuzzle _puzzle;

        /// <summary>
        /// Touch that owns the current drag; non-null means Dragging. Only root pieces set it,
        /// because merged children forward their drag events to the parent.
        /// </summary>
        private TouchInfo _draggingTouch;
        /// <summary>
        /// World-space gap between where the finger first touched and the piece position, kept so
        /// the piece does not jump to centre on the finger.
        /// </summary>
        private Vector2 _dragOffset;

        /// <summary>
        /// Target z angle in degrees, kept in [0, 360) by Mathf.Repeat; LateUpdate lerps the
        /// visible rotation toward it.
        /// </summary>
        private float _rotation;

        private Collider2D _collider;

        /// <summary>
        /// Set by CheckSolution. While true, LateUpdate eases the piece to SolutionOffset, and with
        /// snapping on the piece can no longer be dragged or rotated.
        /// </summary>
        private bool _positionSolved;

        private bool _recentlyUnslotted;
        /// <summary>
        /// Set by Rotate; LateUpdate clears it and runs CheckSolution once the visible angle has
        /// caught up and no finger is dragging.
        /// </summary>
        private bool _recentlyRotated;

        /// <summary>
        /// Extra margin added to the vertical extents in the renderer-bounds test, so the top and
        /// bottom probes sit 0.05 units beyond the renderer.
        /// </summary>
        private const float JIGSAW_BOUNDS_HEIGHT_OFFSET = 0.05f;
        /// <summary>
        /// The speed constants are lerp factors multiplied by LocalDeltaTime: at 10 with a 0.016 s
        /// frame, each frame closes about 16% of the remaining gap.
        /// </summary>
        private const float SOLVE_SPEED = 10.0f;
        private const float DRAGGING_HOVER_SPEED = 10.0f;
        private const float ROTATION_SPEED = 10.0f;
        private const float TRAY_INFLUENCE_SPEED = 10.0f;

        private const string FLASH_PROPERTY_NAME = "_FlashValue";

        /// <summary>
        /// Piece this one was merged into; null for a root piece, and non-null makes rotation, drag
        /// and IsSolved defer to the parent.
        /// </summary>
        private JigsawPuzzlePiece _parent;
        public JigsawPuzzlePiece Parent => _parent;
        public JigsawPuzzlePiece ParentOrThis => _parent == null ? this : _parent;

        /// <summary>
        /// Pieces merged with this one in either role; a non-empty list or a parent makes Connected
        /// true.
        /// </summary>
        private List<JigsawPuzzlePiece> _connections;

        /// <summary>
        /// Copy of the neighbor list taken by the first Validate call, before merges append more
        /// entries.
        /// </summary>
        private JigsawPuzzlePiece[] _originalNeighbors;

        /// <summary>
        /// Fetched lazily on first access and cached.
        /// </summary>
        public Collider2D Collider
        {
            get
            {
                if (_collider == null)
                    _collider = GetComponent<Collider2D>();

                return _collider;
            }
        }

        /// <summary>
        /// Placing the piece here puts the marker at the parent's local origin, given zero rotation
        /// and unit scale: a marker at local (0.3, -0.2) gives a target of (-0.3, 0.2).
        /// </summary>
        public Vector3 SolutionOffset => -_solutionChild.localPosition;
        /// <summary>
        /// Passes the marker's world position through the parent transform with the
        /// TransformPointUnscaled extension; CheckNeighborPositioned and DistanceFromFurthestPiece
        /// compare these values between pieces.
        /// </summary>
        public Vector3 LocalSolutionPosition => transform.parent.TransformPointUnscaled(_solutionChild.position);

        /// <summary>
        /// Target local position. ApplyLocalPosition writes it plus PositionOffset to the transform
        /// every LateUpdate, so any direct transform move must be copied back here or it is
        /// overwritten.
        /// </summary>
        private Vector3 _localPosition;
        /// <summary>
        /// The setter changes only x and y, leaving z, the hover depth, to LateUpdate.
        /// </summary>
        public Vector2 LocalPosition
        {
            get => _localPosition;
            set
            {
                _localPosition.x = value.x;
                _localPosition.y = value.y;
            }
        }

        /// <summary>
        /// Stacking slot; each step raises the hover by StackingHeight.
        /// </summary>
        public int HoverIndex { get; set; }

        public bool Connected => _connections.Count > 0 || _parent != null;

        /// <summary>
        /// Added on top of _localPosition when applied, and subtracted from the transform's z
        /// before the hover lerp so it is not counted twice.
        /// </summary>
        public Vector3 PositionOffset { get; set; }

        public TouchInfo DraggingTouch => _draggingTouch;
        public Vector3 SolutionPosition => _solutionChild.position;

        public float FloatingHeight => _puzzle.floatingHeight;
        public float DraggingHeight => _puzzle.draggingHeight;
        public float StackingHeight => _puzzle.stackingHeight;

        /// <summary>
        /// Example: floatingHeight 0.1, stackingHeight 0.01, HoverIndex 3 gives Hover 0.13; with
        /// draggingHeight 0.2, DragHover is 0.33. LateUpdate applies them as negative local z.
        /// </summary>
        public float Hover => FloatingHeight + (StackingHeight * HoverIndex);
        public float DragHover => DraggingHeight + Hover;

        public bool SnapToPosition => overrideSnapToPosition.enabled ? overrideSnapToPosition.value : _puzzle.snapToPosition;
        public bool RequirePosition => _puzzle.requirePosition;
        public float PositionDistance => _puzzle.positionDistance;

        public bool RequireRotation => _puzzle.requireRotation;
        public float RotationIncrement => _puzzle.rotationIncrement;

        public bool CanMerge => _puzzle.mergingEnabled;
        public bool RequireMerged => _puzzle.requireMerged;
        public float MergeDistance => _puzzle.mergingDistance;

        public bool LimitPiecesToBounds => _puzzle.limitPiecesToBounds;
        public bool UseScreenAsBounds => _puzzle.useScreenAsBounds;
        public bool UseRendererAsPieceBounds => _puzzle.useRendererAsPieceBounds;
        public float BoundsReturnSpeed => _puzzle.boundsReturnSpeed;

        public bool FlashOnSolve => _puzzle.flashOnSolve;
        public float FlashFadeInTime => _puzzle.flashFadeInTime;
        public float FlashFadeOutTime => _puzzle.flashFadeOutTime;
        public Easing.Type FlashEase => _puzzle.flashEase;
        public Color FlashColor => _puzzle.flashColor;

        public bool IsPositionSolved => _positionSolved;

        /// <summary>
        /// False when the puzzle disables dragging, or when snapping is on and the piece already
        /// sits in its solution.
        /// </summary>
        public bool CanDrag
        {
            get
            {
                if (!_puzzle.draggingEnabled)
                    return false;

                if (SnapToPosition && _positionSolved)
                    return false;

                return true;
            }
        }

        public bool CanRotate
        {
            get
            {
                if (!_puzzle.rotationEnabled)
                    return false;

                if (SnapToPosition && _positionSolved)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// A merged child reports its parent's angle and ignores writes, so a group always shares
        /// one rotation.
        /// </summary>
        public float Rotation
        {
            get => _parent != null ? _parent.Rotation : _rotation;
            set
            {
                if (_parent != null)
                    return;

                _rotation = value;
            }
        }

        /// <summary>
        /// True only when every current neighbor has exactly the same rotation and a marker within
        /// MergeDistance of this one; with no neighbors it is true.
        /// </summary>
        public bool MergeSolved
        {
            get
            {
                foreach (JigsawPuzzlePiece neighbor in _neighbors)
                {
                    if (Rotation != neighbor.Rotation)
                        return false;

                    float distance = Vector2.Distance(SolutionPosition, neighbor.SolutionPosition);
                    if (distance > MergeDistance)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Largest marker-to-marker distance from this piece to any piece in the puzzle, this one
        /// included at distance 0.
        /// </summary>
        public float DistanceFromFurthestPiece
        {
            get
            {
                var distances = new float[_puzzle.Pieces.Length];
                for (int i = 0; i < _puzzle.Pieces.Length; i++)
                {
                    var piece = _puzzle.Pieces[i];
                    distances[i] = Vector2.Distance(LocalSolutionPosition, piece.LocalSolutionPosition);
                }

                return Mathf.Max(distances);
            }
        }

        /// <summary>
        /// A child defers to its root, and a piece being dragged is never solved. Otherwise each
        /// enabled requirement must hold, so with no requirements enabled any root piece at rest
        /// counts as solved.
        /// </summary>
        public bool IsSolved
        {
            get
            {
                if (_parent != null)
                    return _parent.IsSolved;

                if (Dragging)
                    return false;

                bool solved = true;

                if (RequirePosition && !_positionSolved)
                    solved = false;
                if (RequireRotation && Rotation != 0)
                    solved = false;
                if (RequireMerged && !MergeSolved)
                    solved = false;

                return solved;
            }
        }

        public bool Dragging => _draggingTouch != null;

        /// <summary>
        /// True when the visible rotation is within 1 degree of this piece's own _rotation, not the
        /// parent's.
        /// </summary>
        public bool RotationMatchesAnimation =>
            Quaternion.Angle(transform.localRotation, Quaternion.Euler(0, 0, _rotation)) <= 1;

        /// <summary>
        /// OnInteractionEvent fires on every pointer down; OnRotateEvent fires only from a root
        /// piece, with that root as the argument.
        /// </summary>
        public event InteractionHandler OnInteractionEvent;
        public event InteractionHandler OnRotateEvent;

        #region Init

        /// <summary>
        /// Caches components, wires the Touchable events, records the starting position and snaps
        /// the starting angle to the rotation grid.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _touchable = GetComponent<Touchable>();

            // The renderer may sit on a child object; it is needed for renderer bounds and the
            // flash.
            _renderer = GetComponent<Renderer>();
            if (_renderer == null)
                _renderer = GetComponentInChildren<Renderer>();

            _touchable.OnTouchBeginEvent += OnPointerDown;
            _touchable.OnTapEvent += OnTap;

            _touchable.OnDragBeginEvent += OnDragBegin;
            _touchable.OnDragEvent += OnDrag;
            _touchable.OnDragEndEvent += OnDragEnd;

            // Validate only fills what is still null, and it also runs at the top of
            // CheckSolution, CheckNeighbors and RegisterChild, so the lists exist whichever of
            // these runs first.
            Validate();

            // Captures the placed position as the first target, so LateUpdate does not pull the
            // piece anywhere.
            _localPosition = transform.localPosition;

            // Rounds to the nearest increment. Example with increment 90: z = 93 gives round(1.03)
            // = 1, so 90; z = 315 gives round(3.5) = 4, so 360, and Repeat wraps it to 0.
            _rotation = Mathf.Repeat(Mathf.Round(transform.localEulerAngles.z / RotationIncrement) * RotationIncrement,
                360);

            OnPieceSolve += HandlePieceSolve;
            OnPieceMerge += HandlePieceMerge;
        }

        /// <summary>
        /// Stores the owning puzzle; every settings property reads through it.
        /// </summary>
        internal void Init(JigsawPuzzle jigsawPuzzle)
        {
            _puzzle = jigsawPuzzle;
        }

        void Validate()
        {
            if (_originalNeighbors == null)
                _originalNeighbors = _neighbors.ToArray();

            if (_connections == null)
                _connections = new List<JigsawPuzzlePiece>();
        }

        /// <summary>
        /// The first CheckSolution lets pieces placed at their solution or next to a correctly
        /// placed neighbor snap and merge at load.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            Validate();
            CheckSolution();
        }

        #endregion

        protected override void Update()
        {
            base.Update();

            // A drag still recorded while no finger is down, or while a dialogue box is open, is
            // ended through CancelTouch, which also runs the solution check.
            if (!TouchInputManager.Instance.IsTouching || DialogueBoxUI.IsActive)
            {
                if (_draggingTouch != null)
                {
                    Debug.LogWarning("Touch " + _draggingTouch.fingerId + " wasn't cancelled!");
                    CancelTouch();
                }
            }
        }

        /// <summary>
        /// Two modes: a position-solved piece eases to SolutionOffset at solve speed and skips the
        /// bounds check; any other piece eases only its hover depth and rotation, then is nudged
        /// back inside the bounds.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (_positionSolved)
            {
                // Lerps all three axes, so a snapped piece settles at the solution depth instead
                // of its hover height.
                _localPosition = Vector3.Lerp(_localPosition, SolutionOffset, LocalDeltaTime * SOLVE_SPEED);

                transform.localRotation = Quaternion.Lerp(
                    transform.localRotation,
                    Quaternion.Euler(0, 0, _rotation),
                    LocalDeltaTime * SOLVE_SPEED);

                ApplyLocalPosition();
                transform.localScale = Vector3.one;
                return;
            }

            transform.localScale = Vector3.one;

            // Only z is eased here, toward -DragHover while dragged and -Hover otherwise; x and y
            // come from dragging or CalculateBounds.
            _localPosition.z = Mathf.Lerp(transform.localPosition.z - PositionOffset.z, Dragging ? -DragHover : -Hover,
                LocalDeltaTime * DRAGGING_HOVER_SPEED);

            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(0, 0, _rotation),
                LocalDeltaTime * ROTATION_SPEED);

            // Must run before ApplyLocalPosition so the bounds nudge shows in this frame.
            CalculateBounds();

            ApplyLocalPosition();

            // The check waits until the visible angle is within 1 degree and the finger is up,
            // because CheckNeighbors does nothing while the animation lags behind.
            if (_recentlyRotated)
            {
                if (RotationMatchesAnimation)
                {
                    if (!Dragging)
                    {
                        _recentlyRotated = false;
                        CheckSolution();
                    }
                }
            }
        }

        /// <summary>
        /// Nudges a resting root piece back toward the allowed region. Pieces being dragged, merged
        /// children, disabled puzzles and puzzles without a camera region are skipped.
        /// </summary>
        void CalculateBounds()
        {
            if (!LimitPiecesToBounds)
                return;

            if (!_puzzle.enabled)
                return;

            if (_puzzle.CameraRegion == null)
                return;

            if (Dragging)
                return;

            if (Parent != null)
                return;

            // bounds check
            Bounds bounds = _puzzle.CameraRegion.Bounds;
            if (UseScreenAsBounds)
                bounds = LevelCamera.Instance.CurrentRegion.Bounds;
            if (_puzzle.OverridePieceBounds)
                bounds = _puzzle.PieceBounds;

            // Uses the union of this renderer and the renderers of all pieces below it
            // (GetComponentsInChildren includes this one), then probes the four edge midpoints.
            if (UseRendererAsPieceBounds)
            {
                var rendererBounds = _renderer.bounds;

                var childPieces = GetComponentsInChildren<JigsawPuzzlePiece>();
                foreach (var piece in childPieces)
                {
                    rendererBounds.Encapsulate(piece._renderer.bounds);
                }


                Debug.DrawLine(rendererBounds.center + rendererBounds.extents,
                    rendererBounds.center - rendererBounds.extents, bounds.Intersects(rendererBounds) ? Color.green : Color.red);

                // left, right, up, down => left/right x, up/down y
                var points = new[]
                {
                    rendererBounds.center + Vector3.left * rendererBounds.extents.x,
                    rendererBounds.center + Vector3.right * rendererBounds.extents.x,
                    rendererBounds.center + Vector3.up * (rendererBounds.extents.y + JIGSAW_BOUNDS_HEIGHT_OFFSET),
                    rendererBounds.center + Vector3.down * (rendererBounds.extents.y + JIGSAW_BOUNDS_HEIGHT_OFFSET)
                };

                // Each probe outside the region adds a fraction of its gap to the closest inside
                // point. Example: a probe 0.2 left of the edge, BoundsReturnSpeed 5 and a 0.02 s
                // frame move the piece 0.02 right. Probes take the region's z, so only x and y are
                // tested.
                foreach (var point in points)
                {
                    var test = new Vector3(point.x, point.y, bounds.center.z);

                    if (!bounds.Contains(test))
                    {
                        Vector2 off = bounds.ClosestPoint(test) - test;
                        _localPosition += (Vector3) off * BoundsReturnSpeed * LocalDeltaTime;
                    }
                }
            }
            else
            {
                // Without renderer bounds, only the pivot position is tested.
                if (!bounds.Contains(transform.position))
                {
                    Vector2 off = bounds.ClosestPoint(transform.position) - transform.position;
                    _localPosition += (Vector3) off * BoundsReturnSpeed * LocalDeltaTime;
                }
            }
        }

        void ApplyLocalPosition()
        {
            transform.localPosition = _localPosition + PositionOffset;
        }

        /// <summary>
        /// Sets the solved target and a zero angle, then CheckSolution marks the piece solved when
        /// snapping is on and PositionDistance is positive; the visible rotation still eases in
        /// LateUpdate.
        /// </summary>
        public void SolveImmediately()
        {
            _localPosition = SolutionOffset;
            _rotation = 0;

            ApplyLocalPosition();
            CheckSolution();
        }

        /// <summary>
        /// Skips easing: a solved piece jumps to SolutionOffset, and an unsolved one keeps its x
        /// and y and jumps to its hover depth.
        /// </summary>
        public void SetPositionsInstantly()
        {
            if (_positionSolved)
            {
                _localPosition = SolutionOffset;
                ApplyLocalPosition();
            }
            else
            {
                _localPosition.z = -Hover;
                _localPosition.x = transform.localPosition.x;
                _localPosition.y = transform.localPosition.y;
                ApplyLocalPosition();
            }
        }

        /// <summary>
        /// Children forward to their root. Direction 1 subtracts one increment: from 0 with
        /// increment 90, Repeat(-90, 360) gives 270.
        /// </summary>
        public void Rotate(int direction)
        {
            if (!CanRotate)
                return;

            if (_parent != null)
            {
                _parent.Rotate(direction);
            }
            else
            {
                _rotation = Mathf.Repeat(_rotation - RotationIncrement * direction, 360);
                _recentlyRotated = true;

                if (OnRotateEvent != null)
                    OnRotateEvent(this);
            }
        }

        #region Touch Input

        void OnPointerDown(TouchInfo touch)
        {
            if (OnInteractionEvent != null)
                OnInteractionEvent(this);
        }

        /// <summary>
        /// Each tap rotates one increment with direction 1.
        /// </summary>
        void OnTap(TouchInfo touch)
        {
            if (!CanRotate)
                return;

            Rotate(1);
        }

        /// <summary>
        /// this == null uses Unity's overloaded equality to catch a destroyed piece whose Touchable
        /// events still arrive.
        /// </summary>
        void OnDragBegin(TouchInfo touch)
        {
            if (this == null)
                return;

            if (!CanDrag)
                return;

            if (_parent != null)
            {
                _parent.OnDragBegin(touch);
                return;
            }

            // A second finger is ignored while one already drags the piece.
            if (_draggingTouch != null)
                return;

            _draggingTouch = touch;

            if (OnPiecePickUp != null)
                OnPiecePickUp(this);

            if (_recentlyUnslotted)
            {
                // Hack to update touch position so it immediately moves with the touch
                _recentlyUnslotted = false;
                _dragOffset = Vector3.zero;
                transform.position = GetWorldPoint(touch.position);
                _localPosition = transform.localPosition;
                ApplyLocalPosition();
            }
            else
            {
                // Measured from the touch's start position, because OnDrag also rebuilds the
                // finger position from startPosition.
                _dragOffset = (GetWorldPoint(touch.startPosition) - (Vector2) transform.position);
            }
        }

        void OnDrag(TouchInfo touch)
        {
            if (this == null)
                return;

            if (!CanDrag)
                return;

            if (_parent != null)
            {
                _parent.OnDrag(touch);
                return;
            }

            if (_draggingTouch == null || touch.fingerId != _draggingTouch.fingerId)
                return;

            // Start position plus lifetime delta gives the current finger position on screen. z is
            // kept so the hover lerp controls depth, and x and y are copied back, otherwise the
            // next ApplyLocalPosition would undo the move.
            var position = touch.startPosition + touch.lifetimeDeltaPosition;
            var newPosition = (Vector3) (GetWorldPoint(position) - _dragOffset);
            newPosition.z = transform.position.z;
            transform.position = newPosition;
            _localPosition.x = transform.localPosition.x;
            _localPosition.y = transform.localPosition.y;
        }

        /// <summary>
        /// Ends the drag only for the recorded finger. Clearing _draggingTouch before CheckSolution
        /// matters, since IsSolved is false while dragging; the put-down listeners then see the
        /// updated solve state.
        /// </summary>
        private void OnDragEnd(TouchInfo touch)
        {
            if (this == null)
                return;

            if (!CanDrag)
                return;

            if (_parent != null)
            {
                _parent.OnDragEnd(touch);
                return;
            }

            if (_draggingTouch == null)
                return;

            if (touch.fingerId != _draggingTouch.fingerId)
                return;

            _draggingTouch = null;

            CheckSolution();

            if (OnPiecePutDown != null)
                OnPiecePutDown(this);

            if (IsSolved)
                return;
        }

        [System.Obsolete("Dropping is now handled in OnDragEnd")]
        void OnDrop(TouchInfo touch)
        {
            if (touch == null)
                return;

            if (_draggingTouch == null)
                return;

            if (touch.fingerId != _draggingTouch.fingerId)
                return;

            if (IsSolved)
                return;
        }

        /// <summary>
        /// With no argument it ends the current drag, and it only logs a warning if there is none.
        /// It goes through OnDragEnd, so the solution check and OnPiecePutDown also run, unless
        /// CanDrag is false.
        /// </summary>
        public void CancelTouch(TouchInfo touch = null)
        {
            if (touch == null)
            {
                if (_draggingTouch == null)
                {
                    Debug.LogWarning("Can't cancel touch; no touch data", this);
                    return;
                }

                touch = _draggingTouch;
            }

            OnDragEnd(touch);
        }

        /// <summary>
        /// Raycasts from Camera.main onto the puzzle plane. If the ray misses, it falls back to
        /// LevelCamera's ScreenToWorldPoint at a depth equal to the z gap between the puzzle and
        /// that camera. Returning Vector2 drops z.
        /// </summary>
        public Vector2 GetWorldPoint(Vector2 screenPoint)
        {
            float enter = 0.0f;
            Ray ray = Camera.main.ScreenPointToRay(screenPoint);
            if (_puzzle.Plane.Raycast(ray, out enter))
                return ray.GetPoint(enter);

            Vector2 pos =
                LevelCamera.Instance.Camera.ScreenToWorldPoint(
                    new Vector3(screenPoint.x, screenPoint.y, _puzzle.transform.position.z - LevelCamera.Instance.Camera.transform.position.z));

            return pos;
        }

        #endregion

        #region Puzzle Interactions

        /// <summary>
        /// Merges neighbors first, then tests the position. This needs snapping on, an angle of
        /// exactly 0 and an x/y distance under PositionDistance: with offset (1, 2), position
        /// (1.05, 2.0) and PositionDistance 0.1, the distance 0.05 solves. Haptics and OnPieceSolve
        /// fire only when the state turns from false to true.
        /// </summary>
        public void CheckSolution()
        {
            Validate();

            CheckNeighbors();

            var prevPositionSolved = _positionSolved;
            _positionSolved = SnapToPosition && Rotation == 0 &&
                              Vector2.Distance(_localPosition, SolutionOffset) < PositionDistance;

            if (_positionSolved && !prevPositionSolved)
            {
                HapticFeedback.Trigger(HapticFeedbackPattern.ImpactMedium);

                if (OnPieceSolve != null)
                    OnPieceSolve(this);
            }
        }

        /// <summary>
        /// Runs only once this piece's rotation animation has settled. It then considers pieces
        /// that have also settled, are listed as neighbors in either direction, are enabled (merged
        /// children are not), are not yet connected and share the same angle.
        /// </summary>
        void CheckNeighbors()
        {
            if (!RotationMatchesAnimation)
                return;

            Validate();

            foreach (var piece in _puzzle.Pieces)
            {
                if (Quaternion.Angle(piece.transform.localRotation, Quaternion.Euler(0, 0, piece._rotation)) > 1)
                    continue;

                if (!_neighbors.Contains(piece) && !piece._neighbors.Contains(this))
                    continue;

                if (piece == this)
                    continue;

                if (!piece.enabled)
                    continue;

                if (_connections.Contains(piece))
                    continue;

                if (piece.Rotation != Rotation)
                    continue;

                if (CanMerge && CheckNeighborPositioned(piece))
                {
                    RegisterChild(piece);
                }
            }
        }

        /// <summary>
        /// Compares markers, so two pieces count as placed correctly relative to each other when
        /// their markers lie within MergeDistance, wherever the pair is on the board.
        /// </summary>
        bool CheckNeighborPositioned(JigsawPuzzlePiece piece)
        {
            var distance = Vector2.Distance(LocalSolutionPosition, piece.LocalSolutionPosition);

            if (distance <= MergeDistance)
                return true;

            return false;
        }

        bool CheckNeighborRotation(JigsawPuzzlePiece piece)
        {
            return Mathf.Approximately(Rotation, piece.Rotation);
        }

        /// <summary>
        /// If the candidate is already snapped into its solution, the roles swap, so the solved
        /// piece becomes the parent and stays put.
        /// </summary>
        void RegisterChild(JigsawPuzzlePiece piece)
        {
            Validate();

            if (piece == this)
                return;

            if (_connections.Contains(piece))
                return;

            if (piece._positionSolved)
            {
                piece.RegisterChild(this);
                return;
            }

            // Merge connections
            _connections.Add(piece);
            foreach (var connection in piece._connections)
                if (!_connections.Contains(connection))
                    _connections.Add(connection);
            foreach (var neighbor in piece._neighbors)
                if (!_neighbors.Contains(neighbor))
                    _neighbors.Add(neighbor);

            // Set any neighbors to reference this piece instead, to keep it in their connection chain
            foreach (var puzzlePiece in _puzzle.Pieces)
            {
                if (puzzlePiece.Parent == null && puzzlePiece._neighbors.Contains(piece) &&
                    !puzzlePiece._neighbors.Contains(this))
                {
                    puzzlePiece._neighbors.Add(this);
                }
            }

            // worldPositionStays keeps the child where it appears; from now on it moves only with
            // the parent's transform.
            piece.transform.SetParent(transform, true);

            piece._parent = this;
            piece._connections.Add(this);

            // Stops the child's Update and LateUpdate. Its Touchable events still arrive and are
            // forwarded to the parent by the handlers above.
            piece.enabled = false;

            _puzzle.OnPieceConnected(piece);
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactMedium);

            if (OnPieceMerge != null)
                OnPieceMerge(this, piece);
        }

        /// <summary>
        /// Flashes the solved piece and every piece merged beneath it in the hierarchy.
        /// </summary>
        void HandlePieceSolve(JigsawPuzzlePiece piece)
        {
            if (piece.FlashOnSolve)
            {
                var pieces = piece.GetComponentsInChildren<JigsawPuzzlePiece>();
                foreach (var piece1 in pieces)
                {
                    piece1.StartCoroutine(piece1.Coroutine_Flash());
                }
            }
        }

        /// <summary>
        /// Walks up to the top root. If that root is already snapped in place, the newly merged
        /// child and its subtree flash the same way a solving piece does.
        /// </summary>
        void HandlePieceMerge(JigsawPuzzlePiece parent, JigsawPuzzlePiece child)
        {
            if (!child.FlashOnSolve)
                return;

            var topParent = parent;
            while (topParent.Parent != null)
                topParent = topParent.Parent;

            if (topParent._positionSolved)
            {
                var pieces = child.GetComponentsInChildren<JigsawPuzzlePiece>();
                foreach (var piece1 in pieces)
                {
                    piece1.StartCoroutine(piece1.Coroutine_Flash());
                }
            }
        }

        /// <summary>
        /// Runs the fade-in tween to completion, then the fade-out tween, with SetFlash as the
        /// setter for both.
        /// </summary>
        IEnumerator Coroutine_Flash()
        {
            yield return TweenValue(0, 1, FlashFadeInTime, FlashEase, SetFlash);
            yield return TweenValue(1, 0, FlashFadeOutTime, FlashEase, SetFlash);
        }

        /// <summary>
        /// Renderer.material gives this renderer its own material instance, so the flash value
        /// changes only this piece.
        /// </summary>
        void SetFlash(float t)
        {
            if (_renderer == null)
                return;

            _renderer.material.SetFloat(FLASH_PROPERTY_NAME, t);
        }

        #endregion

        #region Debug

        /// <summary>
        /// Editor button that moves the transform directly to SolutionOffset, bypassing
        /// _localPosition.
        /// </summary>
        [Button]
        public void MoveToSolutionPosition()
        {
            transform.localPosition = SolutionOffset;
        }

        /// <summary>
        /// Red sphere at this piece's marker; yellow dashed lines to each neighbor, with spheres at
        /// their markers.
        /// </summary>
        protected virtual void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(_solutionChild.position, 0.025f);

            Gizmos.color = Color.white;

            Gizmos.color = Color.yellow;
            foreach (var neighbor in _neighbors)
            {
                GizmosPlus.DrawLineDashed(transform.position, neighbor.transform.position);
                Gizmos.DrawSphere(neighbor.SolutionPosition, 0.025f);
            }

            Gizmos.color = Color.white;
        }

        #endregion

        public delegate void InteractionHandler(JigsawPuzzlePiece piece);

        public delegate void PieceAction(JigsawPuzzlePiece piece);

        public delegate void PieceMergeAction(JigsawPuzzlePiece parent, JigsawPuzzlePiece child);
    }
}
