/*
 * When the puzzle reports completion, tweens each direct child carrying a JigsawPuzzlePiece to its
 * SolutionOffset with zero rotation, and disables that component so its LateUpdate no longer
 * overrides the tweens. With _disableTouchables on, it also turns off the Touchable of every piece
 * in the puzzle.
 */
using System.Linq;
using UnityEngine;

namespace Puzzles.Jigsaw
{
    /// <summary>
    /// Moves all pieces to their solution positions, while also disabling the JigsawPuzzlePiece component on the pieces
    /// </summary>
    public class RecenterPiecesOnComplete : AbstractMonoBehaviour
    {
        private JigsawPuzzle _puzzle;

        public float moveTime = 1;
        public float rotateTime = .1f;

        [SerializeField]
        private bool _disableTouchables = true;

        protected override void Awake()
        {
            base.Awake();

            _puzzle = GetComponent<JigsawPuzzle>();
        }

        /// <summary>
        /// Subscribes in Start, after Awake has fetched the JigsawPuzzle on the same object.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            _puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            // Only immediate children are enumerated, so merged pieces nested under a parent keep
            // their place relative to it; children without the component yield null and are
            // skipped.
            var pieces = _puzzle.transform.Cast<Transform>()
                .Select(p => p.GetComponent<JigsawPuzzlePiece>());

            foreach (var piece in pieces)
            {
                if (piece == null)
                    continue;

                piece.transform.TweenLocalPosition(piece.transform.localPosition, piece.SolutionOffset, moveTime);

                piece.transform.TweenLocalEulerAngles(
                    piece.transform.localRotation.eulerAngles, 
                    new Vector3(0, 0, 0), 
                    rotateTime);

                piece.enabled = false;
            }

            // This loop covers every entry in Pieces, nested ones included, so merged children
            // also stop receiving touches.
            foreach (var piece in _puzzle.Pieces)
            {
                if (_disableTouchables)
                    piece.GetComponent<Touchable>().enabled = false;
            }
        }
    }
}
