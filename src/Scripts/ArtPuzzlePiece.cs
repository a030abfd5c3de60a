/*
 * Makes a UI Image piece draggable by one touch, optionally with a flipped copy reflected across
 * the vertical line through the swatch's PuzzlePosition. Start subscribes the touch handlers to
 * TouchInputManager, and OnDestroy removes them. OnDragBegin claims a touch that hits the piece or
 * its mirror, OnDrag stores the finger's world position, and LateUpdate moves the piece there and
 * then positions, shows or hides the mirror. Update eases the scale and drops a drag whose touch
 * has gone. The owning swatch, set through Swatch, reparents the piece on the begin and end events
 * and calls ReturnToTray.
 */
namespace Puzzles.Art
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class ArtPuzzlePiece : AbstractMonoBehaviour
    {
        private const string COLOR_0_PROPERTY = "_Base0";
        private const string COLOR_1_PROPERTY = "_Base1";

        private enum DragState
        {
            NotDragging,
            OneFinger,
            TwoFingers
        }

        /// <summary>
        /// _hasFirstTouch together with _firstTouchInfo marks an active drag; OnDragEnd and Update
        /// both clear them.
        /// </summary>
        private bool _hasFirstTouch          = false;
        private bool _hasMirrorPiece         = false;
        private bool _isDraggingMirror       = false;
        /// <summary>
        /// Which side of the puzzle centre the piece is on while mirroring. The swatch reads it
        /// through IsOnLeft to pick left or right containers.
        /// </summary>
        private bool _isOnLeft               = false;
        private float _rotation              = 0.0f;
        private float _rotationOffset        = 0.0f;
        private DragState _currentState      = DragState.NotDragging;
        private Image _image                 = null;
        /// <summary>
        /// World-space offset from the finger to the piece at grab time, so the piece keeps its
        /// grab point instead of snapping its centre under the finger.
        /// </summary>
        private Vector2 _touchOffset         = Vector2.zero;
        private Vector2 _firstTouchPosition  = new Vector2();
        private Vector2 _secondTouchPosition = new Vector2();
        private Touchable _touchable         = null;
        private TouchInfo _firstTouchInfo    = null;
        private Vector3 _scale               = Vector3.one;
        private GameObject _mirrorPiece      = null;

        private Image _mirrorImage           = null;

        /// <summary>
        /// The running return tween, kept so that a new tween or a new grab can stop it first.
        /// </summary>
        private IEnumerator _returnCoroutine = null;

        public delegate void PieceAction(ArtPuzzlePiece piece);    
        public PieceAction OnTouchBeginEvent = null;
        public PieceAction OnTouchEndEvent   = null;

        public bool HasMirrorPiece 
        {
            get { return _hasMirrorPiece; }
        }

        public bool IsOnLeft 
        {
            get { return _isOnLeft; }
        }

        /// <summary>
        /// The swatch sets this after each release; while true the piece stays scaled up and its
        /// mirror stays visible.
        /// </summary>
        public bool IsPlaced { get; set; }

        public bool InputEnabled 
        {
            get { return _image.raycastTarget; }
            set { _image.raycastTarget = value; }
        }

        public Material Material
        {
            get { return _image.material; }
            set { _image.material = value; }
        }

        public Material MaterialForRendering 
        {
            get { return _image.materialForRendering; }
        }

        public Material MirrorPieceMaterial
        {
            get { return _mirrorImage.material; }
            set { _mirrorImage.material = value; }
        }

        public Material MirrorPieceMaterialForRendering 
        {
            get { return _mirrorImage.materialForRendering; }
        }

        public Transform MirrorPiece
        {
            get { return _mirrorPiece.transform; }
        }
        
        public RectTransform RectTransform
        {
            get { return _image.rectTransform; }
        }

        public ArtPuzzleSwatch Swatch { get; internal set; }  

        private const float SCALE_SMOOTHING = 10.0f;

        protected override void Awake()
        {
            base.Awake();
            _image = GetComponent<Image>();
        }

        protected override void Start()
        {
            base.Start();
            TouchInputManager.Instance.OnTouchBeginEvent += OnDragBegin;
            TouchInputManager.Instance.OnDragEvent       += OnDrag;
            TouchInputManager.Instance.OnTouchEndEvent   += OnDragEnd;
            _scale = transform.localScale;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            TouchInputManager.Instance.OnTouchBeginEvent -= OnDragBegin;
            TouchInputManager.Instance.OnDragEvent       -= OnDrag;
            TouchInputManager.Instance.OnTouchEndEvent   -= OnDragEnd;
        }

        protected override void Update()
        {
            base.Update();

            // Ends a drag whose end event never arrived because there is no touch, input is off,
            // or a dialogue box is open. OnTouchEndEvent is still raised, so the swatch places or
            // returns the piece.
            if (!TouchInputManager.Instance.IsTouching || !InputEnabled || Systems.DialogueBox.DialogueBoxUI.IsActive)
            {
                if (_hasFirstTouch)
                {
                    _hasFirstTouch    = false;
                    _firstTouchInfo   = null;
                    _currentState     = DragState.NotDragging;
                    Debug.Log("Something went wrong. Deregistering touch.");
                    if (OnTouchEndEvent != null) OnTouchEndEvent(this);
                }
            }
            
            // Example: base scale 1, SizeUpValue 1.5 and ScaleOffset 0.8 give 1.2 while dragged or
            // placed and 0.8 otherwise. A factor of deltaTime·10 closes about a sixth of the gap
            // per frame at 60 fps. Swatch is read every frame, so an active piece needs one
            // assigned.
            Vector3 target = _scale;
            if (_currentState != DragState.NotDragging || IsPlaced) target *= Swatch.SizeUpValue;
            target *= Swatch.ScaleOffset;
            transform.localScale = Vector3.Lerp(transform.localScale, target, Time.deltaTime * SCALE_SMOOTHING);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (_currentState == DragState.OneFinger)
            {
                // Position comes from the finger position stored by OnDragBegin or OnDrag, plus
                // the grab offset.
                transform.position = _firstTouchPosition + _touchOffset;
            }
            else if (_currentState == DragState.TwoFingers)
            {
                // Two-finger mode centres the piece between the touches and turns it to the angle
                // of the line from the first touch to the second, plus _rotationOffset.
                transform.position = Vector2.Lerp(_firstTouchPosition, _secondTouchPosition, 0.5f) + _touchOffset;
                _rotation = GetRotation(_secondTouchPosition - _firstTouchPosition) + _rotationOffset;
                transform.SetEulerAngles(z: _rotation);
            }

            if (_hasMirrorPiece)
            {
                // The mirror is hidden while the piece rests untouched in the tray, and shown once
                // the piece is grabbed or placed.
                if (_mirrorPiece.activeSelf && !IsPlaced && !_hasFirstTouch)
                {
                    _mirrorPiece.SetActive(false);
                }
                else if (!_mirrorPiece.activeSelf)
                {
                    if (IsPlaced || _hasFirstTouch)
                    {
                        _mirrorPiece.SetActive(true);
                    }
                }

                if (_mirrorPiece.activeSelf)
                {
                    // Reflects across PuzzlePosition.x, since x − 2·(x − cx) = 2·cx − x. With cx =
                    // 0, a piece at x = 3 puts its mirror at −3, and the rotation is negated to
                    // match.
                    float diff  = transform.position.x - Swatch.PuzzlePosition.x;
                    _mirrorPiece.transform.SetPosition(x: transform.position.x - diff * 2.0f, y: transform.position.y, z: transform.position.z);
                    _mirrorPiece.transform.SetEulerAngles(z: -_rotation);

                    if (_hasFirstTouch)
                    {
                        // While dragging, crossing the centre line swaps the piece and its mirror
                        // between the left and right dragging containers and flips _isOnLeft.
                        if (!_isOnLeft && transform.position.x < Swatch.PuzzlePosition.x)
                        {
                            transform.SetParent(Swatch.DraggingPieceContainerLeft);
                            _mirrorPiece.transform.SetParent(Swatch.DraggingPieceContainerRight);
                            _isOnLeft = true;
                        }
                        else if (_isOnLeft && transform.position.x > Swatch.PuzzlePosition.x)
                        {
                            transform.SetParent(Swatch.DraggingPieceContainerRight);
                            _mirrorPiece.transform.SetParent(Swatch.DraggingPieceContainerLeft);
                            _isOnLeft = false;
                        }
                    }
                }

                // Follows the piece's eased scale every frame with x multiplied by −1, keeping the
                // mirror flipped.
                _mirrorPiece.transform.localScale = transform.localScale.Multiply(x: -1.0f);
            }
        }

        /// <summary>
        /// Tweens the local position to zero over 0.5 s, which is the tray spot because the swatch
        /// has already reparented the piece to itself. Any earlier tween is stopped first so two
        /// never run at once.
        /// </summary>
        public void ReturnToTray()
        {
            if (_returnCoroutine != null)
            {
                StopCoroutine(_returnCoroutine);
            }
            _returnCoroutine = Easing.tweenPosition_cr(transform, true, transform.localPosition, Vector3.zero, 0.5f, Easing.Type.QuadOut);
            StartCoroutine(_returnCoroutine);
        }

        private void OnDragBegin(TouchInfo touch)
        {
            // Only one touch is tracked at a time; other touches are ignored until OnDragEnd or
            // Update releases it. A piece without a Swatch ignores all touches.
            if (_firstTouchInfo == null)
            {
                if (Swatch == null) return;
                if (touch.target == gameObject || (_hasMirrorPiece && touch.target == _mirrorPiece))
                {
                    _firstTouchInfo   = touch ;
                    Debug.Log("First touch down!");
                    _hasFirstTouch    = true;
                    _firstTouchPosition = ScreenToWorldPosition(touch.position);
                    if (_hasMirrorPiece && touch.target == _mirrorPiece)
                    {
                        _isDraggingMirror   = true;
                        // When the mirror is grabbed, the finger position is reflected back. The
                        // real piece then follows the mirror image of the finger, and the mirror
                        // stays under the finger.
                        _firstTouchPosition = GetMirroredPosition(_firstTouchPosition);
                        // This only ever sets the flag; it is cleared in LateUpdate when the piece
                        // crosses back over the centre.
                        _isOnLeft          |= Swatch.transform.position.x < Swatch.PuzzlePosition.x;
                    }
                    else
                    {
                        _isDraggingMirror = false;
                    }
                    _touchOffset        = (Vector2)transform.position - _firstTouchPosition;
                    // The begin event is raised before the state changes, and the swatch uses it
                    // to reparent the piece. A running return tween would keep overriding the
                    // dragged position, so it is stopped.
                    if (OnTouchBeginEvent != null) OnTouchBeginEvent(this);
                    if (_returnCoroutine != null) StopCoroutine(_returnCoroutine);
                    _currentState       = DragState.OneFinger;
                }
            }
        }

        private void OnDrag(TouchInfo touch)
        {
            if (_firstTouchInfo == null) return;

            // Touches are matched by reference, so drags from other fingers are ignored.
            if (_hasFirstTouch && _firstTouchInfo == touch)
            {
                _firstTouchPosition = ScreenToWorldPosition(touch.position);
                if (_isDraggingMirror) 
                {
                    _firstTouchPosition = GetMirroredPosition(_firstTouchPosition);
                }
            }
        }

        private void OnDragEnd(TouchInfo touch)
        {
            if (_firstTouchInfo == null) return;

            if (_firstTouchInfo == touch)
            {
                // The touch is cleared before the end event is raised, so the piece can take a new
                // touch during or after the swatch's release handling.
                _firstTouchInfo = null;
                if (_hasFirstTouch)
                {
                    Debug.Log("First touch up!");
                    _currentState = DragState.NotDragging;
                    _hasFirstTouch = false;
                    if (OnTouchEndEvent != null) OnTouchEndEvent(this);
                }
            }
        }

        /// <summary>
        /// Builds the mirror once as a child with the same size, sprite and material and an x scale
        /// of −1; later calls return at once. Its material can then be set on its own through
        /// MirrorPieceMaterial.
        /// </summary>
        public void GenerateMirrorPiece()
        {
            if (_hasMirrorPiece) return;
            _mirrorPiece = new GameObject("[MIRROR]", new [] { typeof(RectTransform) });
            _mirrorPiece.transform.SetParent(transform, false);
            _mirrorPiece.transform.SetScale(x: -1.0f, y: 1.0f, z: 1.0f);
            _mirrorPiece.GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta;

            Image img   = GetComponent<Image>();
            Image newImg= _mirrorPiece.AddComponent<Image>();
            newImg.sprite   = img.sprite;
            newImg.material = img.material;
            _mirrorImage    = newImg;
            _hasMirrorPiece = true;
        }

        private static Vector2 ScreenToWorldPosition(Vector2 screenPosition)
        {
            // Uses the main camera's absolute local z as the depth, so the screen point is
            // projected to that distance in front of the camera.
            float distance = Mathf.Abs(Camera.main.transform.localPosition.z);
            return Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, distance));
        }

        private static float GetRotation(Vector2 delta)
        {
            return Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
        }

        private Vector2 GetMirroredPosition(Vector2 pos)
        {
            // Reflects across the vertical line at PuzzlePosition.x and leaves y unchanged. With
            // the centre at 2, x = 5 becomes −1.
            Vector2 centerPos = Swatch.PuzzlePosition;
            return new Vector2(centerPos.x * 2.0f - pos.x, pos.y);
        }
    }
}
