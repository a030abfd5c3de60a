/*
 * A picture-swap puzzle: the editor-generated pieces are shuffled by exchanging their local
 * positions, and the shuffle repeats until the puzzle is unsolved and no pair of neighbours from
 * the image slicer keeps its original relative offset. Tapping a piece toggles it in a selection.
 * When a second piece is added, the two exchange Position values and the selection empties. The
 * puzzle is solved when every piece reports solved. It owns one material copy for the pieces,
 * fades its border, outlines and material alpha in together on show, and after completion disables
 * interaction and fades the piece outlines away.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Puzzles.Swapping
{
    [RequireComponent(typeof(MeshImageSlicer))]
    public class SwappingPuzzle : AbstractPuzzle
    {
        #region Definitions
        private const float SHOW_TIME = 1f;
        private const float HIDE_TIME = 1f;
        #endregion

        #region Materials
        /// <summary>
        /// Template only; Awake copies it, and pieces reach the copy through PuzzleMaterial.
        /// </summary>
        public Material panelMaterial;
        #endregion

        #region Puzzle Properties
        [Header("Swapping Puzzle Properties")]
        public bool lockSolved = true;
        public float solvedDistanceThresshold = 0.001f;
        public float pieceMoveSpeed = 8f;
        #endregion

        #region Selection Animation
        [Header("Selection Animation")]
        public float selectionHoverDistance = -0.1f;
        public float selectionHoverDistanceThresshold = 0.04f;
        public float selectionInfluenceSpeed = 8f;
        public float selectionScale = 0.9f;
        public float selectionRotation = 15f;
        public float selectionRotationTime = 0.5f;
        #endregion

        #region Puzzle Outline
        [Header("Puzzle Outline")]
        [SerializeField]
        private float _puzzleOutlineThickness = 4.5f / 1000f;

        [SerializeField]
        private Color _puzzleOutlineColor = Color.black;
        #endregion

        #region Piece Outlines
        [Header("Piece Outlines")]
        [SerializeField]
        private bool _pieceOutlinesEnabled = true;

        [SerializeField]
        private float _pieceOutlineThickness = 4.5f / 1000f;

        [SerializeField]
        private Color _pieceOutlineColor = new Color(0f, 0f, 0f, 0.5f);
        #endregion

        #region Drop Indicator
        [Header("Drop Indicator")]
        public float dropIndicatorFadeValue = 0.5f;
        #endregion

        #region Editor generated
        [SerializeField]
        [HideInInspector]
        private SwappingPuzzlePiece[] _pieces;
        #endregion

        #region  Misc
        /// <summary>
        /// Holds at most one piece between taps, because reaching two triggers a swap and a clear.
        /// </summary>
        private List<SwappingPuzzlePiece> _selection;
        private Material _material;

        private LineBorder _puzzleBorder;
        #endregion

        #region Properties
        /// <summary>
        /// Linear scan that stops at the first piece being dragged.
        /// </summary>
        public bool IsDraggingAnyPiece
        {
            get
            {
                foreach (SwappingPuzzlePiece piece in _pieces)
                {
                    if (piece.IsDragging)
                        return true;
                }

                return false;
            }
        }

        public Material PuzzleMaterial => _material;

        /// <summary>
        /// Setting the value re-applies it through each piece's UpdateBorderThickness straight
        /// away.
        /// </summary>
        public float PieceOutlineThickness
        {
            get { return _pieceOutlineThickness; }
            set
            {
                _pieceOutlineThickness = value;
                UpdatePieceOutlineThickness();
            }
        }

        public Color PieceOutlineColor
        {
            get { return _pieceOutlineColor; }
            set
            {
                _pieceOutlineColor = value;
                UpdatePieceOutlineColor();
            }
        }

        /// <summary>
        /// True only when no piece reports unsolved, so an empty array counts as solved.
        /// </summary>
        public override bool IsSolved
        {
            get
            {
                foreach (SwappingPuzzlePiece piece in _pieces)
                {
                    if (piece.IsSolved == false) // Piece not solved
                        return false;
                }

                return true;
            }
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();

            _puzzleBorder = LineBorder.Create(new Vector2(1, 1), _puzzleOutlineThickness, Color.black);
            _puzzleBorder.transform.SetParent(transform, false);
            // Offsets the border to local z -0.1 so it sits apart from the pieces' plane.
            _puzzleBorder.transform.SetLocalPosition(z: -0.1f);

            // Instantiate Material
            _material = new Material(panelMaterial);

            _selection = new List<SwappingPuzzlePiece>();

            // Set reference in each script
            foreach (SwappingPuzzlePiece piece in _pieces)
            {
                // PreInit runs in Awake so each piece holds its puzzle reference before any Start
                // uses it.
                piece.PreInit(this);
                piece.OnSelectEvent += OnPieceSelected;
            }
        }

        protected override void Start()
        {
            // Always set base variables first in Start
            base.Start();

            // Tints the panel material with the main camera's background color.
            _material.SetColor("_Color", Camera.main.backgroundColor);

            // Mix pieces
            MixPieces();
            // Set up pieces
            foreach (SwappingPuzzlePiece piece in _pieces)
            {
                piece.SetPosition(this);
            }

            // Re-mixes until the layout is neither solved nor showing any neighbour pair in its
            // original relative offset.
            while (IsSolved || !HasUniqueNeighbours())
            {
                Debug.LogWarning("[SwappingPuzzle] " + gameObject.name + " puzzle is still solved or has neighbours after being mixed. Re-mixing");
                MixPieces();
            }


            //Border
            UpdatePieceOutlineThickness();
            UpdatePieceOutlineColor();
            // Starts invisible; show_cr fades everything in when the puzzle is shown.
            SetAlpha(0);

            TouchInputManager.Instance.OnDragBeginEvent += OnDragBegin;
        }

        private void OnDragBegin(TouchInfo touch)
        {
            // A drag that starts on a selected piece keeps the selection; a drag starting anywhere
            // else clears it.
            foreach (SwappingPuzzlePiece piece in _selection)
            {
                if (touch.target == piece.gameObject)
                {
                    return; // Return if selected piece is also the target of the next touch to keep selection
                }
            }

            _selection.Clear(); // Clear selection when dragging starts
        }

        protected override void Update()
        {
            base.Update();
            #region Debug
            // Pressing S in play solves every piece at once.
            if (enabled && !IsSolved && Input.GetKeyDown(KeyCode.S))
            {
                foreach (var piece in _pieces)
                    piece.Solve();
            }
            #endregion
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // An already solved puzzle stays non-interactive when re-enabled.
            if (IsSolved)
                return;

            foreach (SwappingPuzzlePiece piece in _pieces)
            {
                piece.SetInteractionEnabled(true);
            }
        }

        protected override void OnDisable()
        {
            foreach (SwappingPuzzlePiece piece in _pieces)
            {
                piece.SetInteractionEnabled(false);
            }
        }

        protected override void OnPuzzleShow()
        {
            base.OnPuzzleShow();
            StartCoroutine(show_cr());
        }

        protected override void OnPuzzleHide()
        {
            base.OnPuzzleHide();
            SetAlpha(0f);
        }

        protected override void OnPuzzleComplete()
        {
            base.OnPuzzleComplete();

            foreach (SwappingPuzzlePiece piece in _pieces)
            {
                piece.SetInteractionEnabled(false);
            }

            StartCoroutine(fadeOutlines_cr());
        }

        private void UpdatePieceOutlineThickness()
        {
            foreach (SwappingPuzzlePiece piece in _pieces)
            {
                piece.UpdateBorderThickness();
            }
        }

        private void UpdatePieceOutlineColor()
        {
            foreach (SwappingPuzzlePiece piece in _pieces)
            {
                piece.UpdateBorderColor();
            }
        }

        private void SetAlpha(float alpha)
        {
            // Replaces only the alpha of the border and the outline color; the outline goes
            // through its setter, so every piece updates, and a fade ending at 1 leaves outlines
            // fully opaque.
            var puzzleColor = _puzzleBorder.Color;
            puzzleColor.a = alpha;
            _puzzleBorder.Color = puzzleColor;

            var borderColor = PieceOutlineColor;
            borderColor.a = alpha;
            PieceOutlineColor = borderColor;

            // The same alpha drives the shared material, so all pieces fade together.
            _material.SetFloat("_Alpha", alpha);
        }

        public bool IsPuzzleSelected(SwappingPuzzlePiece piece)
        {
            return _selection.Contains(piece);
        }

        private void OnPieceSelected(SwappingPuzzlePiece piece)
        {
            // Tapping a selected piece again deselects it instead of swapping it with itself.
            if (_selection.Contains(piece))
            {
                _selection.Remove(piece);
            }
            else
            {
                _selection.Add(piece);
            }

            if (_selection.Count > 1)
            {
                // Swaps the two pieces' Position values; with A at (0,0) and B at (1,0), A gets
                // (1,0) and B gets (0,0).
                Vector2 a = _selection[0].Position;
                Vector2 b = _selection[1].Position;

                _selection[0].Position = b;
                _selection[1].Position = a;

                _selection.Clear();
            }
        }

        private void MixPieces()
        {
            // Each index exchanges local positions with a randomly chosen different index, so
            // every pass moves every piece at least once.
            for (int i = 0; i < _pieces.Length; i++)
            {
                // Get random index
                int randomIndex = i;
                while (randomIndex == i) // Don't exchange with same piece
                {
                    // Random.Range with integer bounds excludes the upper bound, so the result is
                    // always a valid index.
                    randomIndex = Random.Range(0, _pieces.Length);
                }

                // Perform the exchange
                Vector3 tempVec = _pieces[i].transform.localPosition;
                _pieces[i].transform.localPosition = _pieces[randomIndex].transform.localPosition;
                _pieces[randomIndex].transform.localPosition = tempVec;

                // Set positions to target positions
                _pieces[i].SetPosition(this);
                _pieces[randomIndex].SetPosition(this);
            }
        }

        private bool HasUniqueNeighbours()
        {
            foreach (var piece in _pieces)
            {
                // Neighbour links come from the slicer metadata on each piece, so every neighbour
                // object needs a SwappingPuzzlePiece.
                var neighbours = piece.GetComponent<ImageSlicerMetadata>().Neighbors;

                foreach (var neighbourGO in neighbours)
                {
                    var neighbour = neighbourGO.GetComponent<SwappingPuzzlePiece>();

                    // Start position difference should match Position difference
                    var difStart = (Vector2)(piece.StartPosition - neighbour.StartPosition);
                    var difPos = (Vector2)(piece.Position - neighbour.Position);

                    // A pair whose current offset equals its start offset still sits side by side
                    // as in the picture; with starts (0,0) and (1,0), positions (2,1) and (3,1)
                    // give (-1,0) both times and fail the check.
                    if (Mathf.Approximately(difPos.x, difStart.x) && Mathf.Approximately(difPos.y, difStart.y))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #region Coroutines

        private System.Collections.IEnumerator show_cr()
        {
            // Fades border, outlines and material from 0 to 1 over one second.
            yield return TweenValue(0f, 1f, 1, Easing.Type.Linear, SetAlpha);
        }

        private System.Collections.IEnumerator fadeOutlines_cr()
        {
            float startThickness = _pieceOutlineThickness;
            Color startColor = _pieceOutlineColor;
            Color endColor = startColor;
            endColor.a = 0;
            
            // Waits half a second after completion before the outlines start fading.
            yield return WaitForSeconds(0.5f);

            // Keeps the outline RGB and lerps its alpha to 0 over one second.
            yield return TweenValue(0, 1, 1, Easing.Type.Linear, (float value) =>
            {
                PieceOutlineColor = Color.Lerp(startColor, endColor, value);
            });
        }
        #endregion
    }
}
