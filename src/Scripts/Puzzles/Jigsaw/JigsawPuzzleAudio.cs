/*
 * Plays FMOD Studio event emitters for the jigsaw puzzles assigned in the Inspector. Awake
 * subscribes once to each puzzle's completion event and to each piece's pick-up, put-down, merge
 * and solve events. Each handler plays its emitter only if one is assigned, and none of them reads
 * its event arguments. Piece subscriptions read puzzle.Pieces during Awake, so they cover that
 * serialized array.
 */
using UnityEngine;

namespace Puzzles.Jigsaw {
    public class JigsawPuzzleAudio : AbstractMonoBehaviour {
        [SerializeField]
        private FMODUnity.StudioEventEmitter _pickUp;
        [SerializeField]
        private FMODUnity.StudioEventEmitter _putDown;
        [SerializeField]
        private FMODUnity.StudioEventEmitter _merge;
        [SerializeField]
        private FMODUnity.StudioEventEmitter _complete;
        [SerializeField]
        private JigsawPuzzle[] _puzzles;

        protected override void Awake() {
            base.Awake();

            foreach (JigsawPuzzle puzzle in _puzzles) {
                puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;

                foreach (JigsawPuzzlePiece piece in puzzle.Pieces) {
                    piece.OnPieceSolve += OnSolve;
                    piece.OnPiecePickUp += OnPickUp;
                    piece.OnPiecePutDown += OnPutDown;
                    piece.OnPieceMerge += OnMerge;
                }
            }
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle) {
            if (_complete != null) {
                _complete.Play();
            }
        }

        private void OnPickUp(JigsawPuzzlePiece piece) {
            if (_pickUp != null) {
                _pickUp.Play();
            }
        }

        private void OnPutDown(JigsawPuzzlePiece piece) {
            if (_putDown != null) {
                _putDown.Play();
            }
        }

        private void OnMerge(JigsawPuzzlePiece parent, JigsawPuzzlePiece child) {
            if (_merge != null) {
                _merge.Play();
            }
        }

        private void OnSolve(JigsawPuzzlePiece piece) {
            // A solved piece plays the merge emitter; no separate solve emitter exists.
            if (_merge != null) {
                _merge.Play();
            }
        }
    }
}
