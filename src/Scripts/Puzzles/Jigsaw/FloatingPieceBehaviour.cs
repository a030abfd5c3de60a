/*
 * Keeps a piece's snap-to-position override enabled from Start until the piece merges into a group
 * that holds some other piece without the override; the override is then cleared on every piece
 * under the merge parent.
 */
using UnityEngine;

namespace Puzzles.Jigsaw {
    public class FloatingPieceBehaviour : AbstractMonoBehaviour {
        private JigsawPuzzlePiece _piece;

        protected override void Awake() {
            base.Awake();
            _piece = GetComponent<JigsawPuzzlePiece>();
        }

        protected override void Start() {
            base.Start();
            _piece.OnPieceMerge += OnPieceMerge;
            _piece.overrideSnapToPosition.enabled = true;
        }

        private void OnPieceMerge(JigsawPuzzlePiece parent, JigsawPuzzlePiece child) {
            bool found = false;

            foreach (JigsawPuzzlePiece piece in parent.GetComponentsInChildren<JigsawPuzzlePiece>()) {
                // This piece is skipped, so a merge into a group whose other pieces all keep the
                // override leaves the whole group untouched.
                if (piece != this._piece && !piece.overrideSnapToPosition.enabled) {
                    found = true;
                    break;
                }
            }

            if (!found) {
                return;
            }

            foreach (JigsawPuzzlePiece piece in parent.GetComponentsInChildren<JigsawPuzzlePiece>()) {
                piece.overrideSnapToPosition.enabled = false;
            }
        }
    }
}
