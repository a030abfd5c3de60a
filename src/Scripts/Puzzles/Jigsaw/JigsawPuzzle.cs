/*
 * Configures and owns a jigsaw's pieces. Its Inspector fields are the settings handed to each
 * piece through Init, and the serialized piece array drives both the solved check and the layout
 * helpers. Each piece interaction moves that piece to the end of a hover list, and a piece's
 * position in that list becomes its 1-based HoverIndex. The other public methods reset, push out,
 * shuffle or randomly rotate piece transforms, show or hide the puzzle with instant placement, and
 * tween a connected piece onto its parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Puzzles.Jigsaw {
    public class JigsawPuzzle : AbstractPuzzle {
        [Header("Rotation Properties")]
        public bool rotationEnabled = false;
        public bool requireRotation = false;

        [Header("Merging Properties")]
        public bool mergingEnabled = false;
        public bool requireMerged = false;

        [Header("Position Properties")]
        public bool draggingEnabled = true;
        public bool snapToPosition = true;
        public bool requirePosition = true;
        public float positionDistance = 0.1f;
        [Range(0, 360)]
        public float rotationIncrement = 90;
        public float mergingDistance = 0.1f;

        [Header("Piece Overlap Prevention")]
        public float floatingHeight = 0.01f;
        public float draggingHeight = 0.05f;
        public float stackingHeight = 0.002f;

        [Header("Bounds")]
        [SerializeField]
        private CameraRegionComponent _cameraRegionOverride;
        public bool limitPiecesToBounds = true;
        public bool useScreenAsBounds = false;
        public float boundsReturnSpeed = 10;
        public bool useRendererAsPieceBounds = false;
        /// <summary>
        /// Awake iterates this array directly, so it must hold non-null pieces before play starts.
        /// </summary>
        [SerializeField, HideInInspector]
        private JigsawPuzzlePiece[] _pieces;

        [Header("Flash Properties")]
        public bool flashOnSolve = true;
        public float flashFadeInTime = 0.3f;
        public float flashFadeOutTime = 0.6f;
        public Easing.Type flashEase = Easing.Type.QuadOut;
        public Color flashColor = Color.white;

        public Plane Plane {
            get {
                return transform.GetAxisPlane(Axis.Z);
            }
        }

        public JigsawPuzzlePiece[] Pieces {
            get {
                return _pieces;
            }
        }

        public override bool IsSolved {
            get {
                // Every piece must report solved; an empty array counts as solved.
                foreach (JigsawPuzzlePiece piece in _pieces) {
                    if (!piece.IsSolved) {
                        return false;
                    }
                }

                return true;
            }
        }

        public Bounds PieceBounds {
            get {
                return _pieceBounds;
            }
        }

        /// <summary>
        /// Becomes true on the first SetPieceBounds call, and nothing here sets it back to false.
        /// </summary>
        public bool OverridePieceBounds {
            get {
                return _overridePieceBounds;
            }
        }

        private List<JigsawPuzzlePiece> _hoverList;
        private bool _overridePieceBounds = false;
        private Bounds _pieceBounds;

        protected override void Awake() {
            base.Awake();

            // An assigned override replaces the camera region inherited from AbstractPuzzle.
            if (_cameraRegionOverride != null) {
                _cameraRegion = _cameraRegionOverride;
            }

            _hoverList = new List<JigsawPuzzlePiece>();

            // Each piece is subscribed, added to the hover list in array order, and given this
            // puzzle before the first hover indices are assigned.
            for (int i = 0; i < _pieces.Length; i++) {
                _pieces[i].OnInteractionEvent += OnPieceInteraction;
                _hoverList.Add(_pieces[i]);
                _pieces[i].Init(this);
            }

            CalculatePieceHover();
        }

        protected override void Update() {
            base.Update();
        }

        private void OnPieceInteraction(JigsawPuzzlePiece piece) {
            UpdateHoverOrder(piece);
            CalculatePieceHover();
        }

        public void SetPieceBounds(Bounds bounds) {
            _overridePieceBounds = true;
            _pieceBounds = bounds;
        }

        public void MovePieceToHoverOrderTop(JigsawPuzzlePiece piece) {
            UpdateHoverOrder(piece);
            CalculatePieceHover();
        }

        private void UpdateHoverOrder(JigsawPuzzlePiece piece) {
            // Removing and re-adding moves the piece to the top of the hover order; a piece not
            // yet listed is simply appended.
            if (_hoverList.Contains(piece)) {
                _hoverList.Remove(piece);
            }

            _hoverList.Add(piece);
        }

        private void CalculatePieceHover() {
            for (int i = 0; i < _hoverList.Count; i++) {
                // Example: with the list [A, B, C], an interaction with A gives B=1, C=2 and A=3,
                // so the most recently touched piece has the highest index.
                _hoverList[i].HoverIndex = i + 1;
            }
        }

        public void Hide() {
            // Pieces are placed instantly before the object is deactivated; Show activates first
            // and then runs the same placement.
            foreach (JigsawPuzzlePiece piece in _pieces) {
                piece.SetPositionsInstantly();
            }

            gameObject.SetActive(false);
        }

        public void Show() {
            gameObject.SetActive(true);

            foreach (JigsawPuzzlePiece piece in _pieces) {
                piece.SetPositionsInstantly();
            }
        }

        public void ResetPieces() {
            ResetPositions();
            ResetRotations();
        }

        [Button("Position")]
        public void ResetPositions() {
            foreach (JigsawPuzzlePiece piece in _pieces) {
                piece.transform.localPosition = piece.SolutionOffset;
            }
        }

        [Button("Position")]
        public void PushPieces() {
            PushPieces(0.1f);
        }

        public void PushPieces(float distance) {
            // Each piece moves along the direction from its parent's origin to its local position.
            // A piece exactly at the origin normalizes to zero and stays put. Rotation is reset as
            // well.
            foreach (JigsawPuzzlePiece piece in _pieces) {
                piece.transform.localPosition += piece.transform.localPosition.normalized * distance;
                piece.transform.localRotation = Quaternion.identity;
            }
        }

        [Button("Position")]
        public void MixPieces() {
            // Swaps each piece's position with that of a randomly chosen different piece, so the
            // existing positions are permuted rather than new ones generated.
            for (int i = 0; i < _pieces.Length; i++) {
                int rand = i;
                
                while (rand == i) {
                    rand = UnityEngine.Random.Range(0, _pieces.Length);
                }

                Vector3 temp = _pieces[i].transform.localPosition;
                _pieces[i].transform.localPosition = _pieces[rand].transform.localPosition;
                _pieces[rand].transform.localPosition = temp;
            }
        }

        [Button("Rotation")]
        private void ResetRotations() {
            foreach (JigsawPuzzlePiece piece in _pieces) {
                piece.transform.localEulerAngles = Vector3.zero;
            }
        }

        [Button("Rotation")]
        public void RotatePieces() {
            // Step count: an increment of 90 gives 4, and Random.Range's exclusive upper bound
            // then yields 0–3, that is 0, 90, 180 or 270 degrees about Z. An increment of 100
            // truncates to 3 steps.
            int i = (int)(360 / rotationIncrement);

            foreach (JigsawPuzzlePiece piece in _pieces) {
                int rand = UnityEngine.Random.Range(0, i);
                piece.transform.SetLocalEulerAngles(z: rand * rotationIncrement);
            }
        }

        public void OnPieceConnected(JigsawPuzzlePiece piece) {
            // The target position is the piece's solution offset minus its parent's solution
            // offset, reached together with identity rotation over 0.3 seconds.
            piece.TweenLocalPosition(
                piece.transform.localPosition,
                piece.SolutionOffset - piece.Parent.SolutionOffset, 
                0.3f, 
                Easing.Type.SineOut);

            piece.TweenLocalRotation(
                piece.transform.localRotation,
                Quaternion.identity,
                0.3f,
                Easing.Type.SineOut);
        }
    }
}
