/*
 * Owns the tear-away pieces and decides when they are all torn off. Start hands each piece this
 * puzzle, fixes the static ones in place and keeps the rest as active pieces. Pieces call
 * CheckSolution when torn, and every active piece must report IsSolved. Plane, through this
 * transform and facing forward, is what pieces raycast onto to turn screen touches into world
 * points.
 */
using System.Linq;
using UnityEngine;

namespace Puzzles.TearAway {
    public class TearAwayPuzzle : AbstractPuzzle {
        [SerializeField]
        private TearAwayPuzzlePiece[] _staticPieces;
        [SerializeField, HideInInspector]
        private TearAwayPuzzlePiece[] _pieces;

        [SerializeField]
        private float _dragDistance = 0.1f;

        private TearAwayPuzzlePiece[] _activePieces;

        public Plane Plane { get; private set; }
        public float DragDistance {
            get {
                return _dragDistance;
            }
        }

        /// <summary>Mono.Behaviour: Start</summary>
        protected override void Start() {
            base.Start();
            foreach (var piece in _pieces) {
                piece.Init(this);
            }
            foreach (var piece in _staticPieces) {
                piece.SetStatic();
            }
            // Except also drops duplicate entries. If every piece is static the list is empty and
            // the first CheckSolution solves the puzzle.
            _activePieces = _pieces.Except(_staticPieces).ToArray();
            // Built in Start, so pieces read a default plane before that.
            Plane = new Plane(transform.forward, transform.position);
        }

        /// <summary>Checks if the conditions for solving the puzzle are met.</summary>
        public void CheckSolution() {
            foreach (var piece in _activePieces) {
                if (!piece.IsSolved) {
                    return;
                }
            }
            _isSolved = true;
        }
    }
}
