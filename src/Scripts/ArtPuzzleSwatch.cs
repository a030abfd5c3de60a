/*
 * Acts as the tray for one swatch. It clones PIECE_COUNT pieces from a template, listens to each
 * piece's touch events, and on release decides whether the piece lands in the puzzle or goes back
 * to the tray. Setup must run first, because it stores the ArtPuzzle that the scale, position and
 * container properties read. Picking a piece up moves it into the dragging containers. Releasing
 * it over the puzzle region moves it into the placed containers; otherwise it goes back under this
 * transform. With mirroring, each piece and its mirror go to opposite left/right containers
 * according to IsOnLeft.
 */
namespace Puzzles.Art
{
    using System.Collections;
    using UnityEngine;

    public class ArtPuzzleSwatch : AbstractMonoBehaviour
    {
        public const int PIECE_COUNT = 10;

        [SerializeField] private ArtPuzzlePiece _pieceTemplate;

        /// <summary>
        /// Scale multiplier that pieces ease to while dragged or placed.
        /// </summary>
        [SerializeField] private float _sizeUpValue = 1.5f;
        
        private ArtPuzzlePiece[] _pieces;

        private ArtPuzzle _puzzle;

        private const float GOLDEN_RATIO_CONJUGATE = 0.618033988749895f;

        /// <summary>
        /// Raised when a piece is released inside the puzzle, when it is released outside it, and
        /// when it is picked up.
        /// </summary>
        public ArtPuzzlePiece.PieceAction OnPieceAddedEvent    = null;
        public ArtPuzzlePiece.PieceAction OnPieceRemovedEvent  = null;
        public ArtPuzzlePiece.PieceAction OnPiecePickedUpEvent = null;

        private const string COLOR_0_PROPERTY = "_Base0";
        private const string COLOR_1_PROPERTY = "_Base1";
        private const float SATURATION_MIN    = 0.7f;
        private const float SATURATION_MAX    = 1.0f;
        private const float LUMINESCENCE_MIN  = 0.7f;
        private const float LUMINESCENCE_MAX  = 1.0f;

        public float ScaleOffset 
        {
            get { return _puzzle.ScaleOffset; }
        }

        public float SizeUpValue 
        {
            get { return _sizeUpValue; }
        }

        public Vector3 PuzzlePosition 
        {
            get { return _puzzle.Region.position; }
        }

        public Transform PieceContainerLeft 
        {
            get { return _puzzle.PieceContainerLeft; }
        }

        public Transform PieceContainerRight 
        {
            get { return _puzzle.PieceContainerRight; }
        }

        public Transform DraggingPieceContainerLeft 
        {
            get { return _puzzle.DraggingPieceContainerLeft; }
        }

        public Transform DraggingPieceContainerRight 
        {
            get { return _puzzle.DraggingPieceContainerRight; }
        }

        public ArtPuzzlePiece PieceTemplate
        {
            get { return _pieceTemplate; }
        }

        public ArtPuzzlePiece[] Pieces 
        {
            get { return _pieces; }
        }

        public void Setup(ArtPuzzle puzzle, bool mirroring)
        {
            // The pieces are cloned before the template is hidden; Instantiate copies the active
            // state, so cloning afterwards would give inactive pieces.
            _puzzle = puzzle;
            GeneratePieces(mirroring);
            _pieceTemplate.gameObject.SetActive(false);
        }

        public void DisableInput()
        {
            // Requires Setup to have run, because _pieces is only created there.
            for (int i = 0; i < _pieces.Length; i++)
            {
                _pieces[i].InputEnabled = false;
            }
        }

        public void Hide()
        {
            DisableInput();
        }

        private void GeneratePieces(bool mirroring)
        {
            _pieces = new ArtPuzzlePiece[PIECE_COUNT];
            for (int i = 0; i < PIECE_COUNT; i++)
            {
                // Each clone gets an index name, the begin and end handlers and this swatch before
                // its Start runs. With mirroring, its mirror is built at once.
                _pieces[i] = Instantiate(_pieceTemplate, transform);
                _pieces[i].name = "[PIECE " + i + "]";
                _pieces[i].OnTouchBeginEvent += OnPieceTouchBegin;
                _pieces[i].OnTouchEndEvent   += OnPieceTouchEnd;
                _pieces[i].Swatch       = this;
                if (mirroring) _pieces[i].GenerateMirrorPiece();
            }
        }

        private void OnPieceTouchBegin(ArtPuzzlePiece piece)
        {
            if (_puzzle.Mirroring)
            {
                // Reparenting into the dragging containers and moving to last sibling draws the
                // piece above the others, with its mirror in the opposite side's container.
                piece.transform.SetParent(piece.IsOnLeft ? _puzzle.DraggingPieceContainerLeft : _puzzle.DraggingPieceContainerRight);
                piece.MirrorPiece.SetParent(piece.IsOnLeft ? _puzzle.DraggingPieceContainerRight : _puzzle.DraggingPieceContainerLeft);
                piece.transform.SetAsLastSibling();
                piece.MirrorPiece.SetAsLastSibling();
            }
            else
            {
                piece.transform.SetParent(_puzzle.DraggingPieceContainer);
                piece.transform.SetAsLastSibling();
            }

            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);

            if (OnPiecePickedUpEvent != null) OnPiecePickedUpEvent(piece);
        }

        private void OnPieceTouchEnd(ArtPuzzlePiece piece)
        {
            // Inside the region the piece counts as placed; outside it returns under this swatch
            // and tweens home.
            if (RectOverlaps(_puzzle.Region, piece.RectTransform))
            {
                if (_puzzle.Mirroring)
                {
                    piece.transform.SetParent(piece.IsOnLeft ? _puzzle.PieceContainerLeft : _puzzle.PieceContainerRight);
                    piece.MirrorPiece.SetParent(piece.IsOnLeft ? _puzzle.PieceContainerRight : _puzzle.PieceContainerLeft);
                    piece.transform.SetAsLastSibling();
                    piece.MirrorPiece.SetAsLastSibling();
                }
                else
                {
                    piece.transform.SetParent(_puzzle.PieceContainer);
                    piece.transform.SetAsLastSibling();
                }
                
                // Listeners run before IsPlaced is updated, so they still see the value from
                // before this release; the same order holds in the branch below.
                if (OnPieceAddedEvent != null) OnPieceAddedEvent(piece);
                piece.IsPlaced = true;
            }
            else
            {
                piece.transform.SetParent(this.transform);
                piece.transform.SetAsLastSibling();
                piece.ReturnToTray();
                if (OnPieceRemovedEvent != null) OnPieceRemovedEvent(piece);
                piece.IsPlaced = false;
            }

            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
        }

        private bool RectOverlaps(RectTransform rect1, RectTransform rect2)
        {
            Vector3[] corners1 = new Vector3[4];
            Vector3[] corners2 = new Vector3[4];

            // Rect2's z rotation is zeroed while its corners are read and then restored, so a
            // rotated piece is tested by its unrotated, axis-aligned footprint.
            float initAngle = rect2.eulerAngles.z;
            rect2.SetEulerAngles(z: 0);

            rect1.GetWorldCorners(corners1);
            rect2.GetWorldCorners(corners2);

            rect2.SetEulerAngles(z: initAngle);

            // Corners 0 and 2 are the bottom-left and top-right, giving each Rect its origin and
            // size.
            Rect r1 = new Rect(corners1[0], corners1[2] - corners1[0]);
            Rect r2 = new Rect(corners2[0], corners2[2] - corners2[0]);

            // Draws the two diagonals in the Scene view for one second: green for the region and
            // yellow for the piece.
            Debug.DrawLine(corners1[0], corners1[2], Color.green, 1.0f);
            Debug.DrawLine(corners2[0], corners2[2], Color.yellow, 1.0f);

            // If the puzzle has a Collider, the piece's area between corners 3 and 1 must also
            // return that collider from Physics2D.OverlapArea.
            return r1.Overlaps(r2) && (_puzzle.Collider == null || Physics2D.OverlapArea(corners2[3], corners2[1]) == _puzzle.Collider);
        }

        private IEnumerator coroutine_Hide()
        {
            // Slides the swatch down 64 units and fades it out over 0.5 s, with QuadOut easing on
            // position and linear alpha.
            CanvasGroup canvasGroup = gameObject.AddComponent<CanvasGroup>();
            Vector3 startPosition = transform.localPosition;
            Vector3 endPosition   = startPosition + Vector3.down * 64f;

            float startTime = Time.time;
            float endTime   = startTime + 0.5f;

            ArtPuzzlePiece[] remainingPieces = GetComponentsInChildren<ArtPuzzlePiece>();
            for (int i = 0; i < remainingPieces.Length; i++)
            {
                ArtPuzzlePiece piece = remainingPieces[i];
                // Every piece found under the swatch except the first is deactivated before the
                // fade.
                if (i > 0)
                {
                    piece.gameObject.SetActive(false);
                }
            }

            while (Time.time < endTime)
            {
                float t = Mathf.InverseLerp(startTime, endTime, Time.time);
                float val = Easing.Ease(Easing.Type.QuadOut, 0.0f, 1.0f, t);

                transform.localPosition = Vector3.Lerp(startPosition, endPosition, val);
                canvasGroup.alpha       = 1.0f - t;
                yield return null;
            }

            // The loop stops before t reaches 1, so the end position and zero alpha are set
            // explicitly.
            transform.localPosition = endPosition;
            canvasGroup.alpha       = 0.0f;
        }
    }
}
