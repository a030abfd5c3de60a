/*
 * Dots puzzle whose solved state is checked only when a touch ends. Once the interaction layer's
 * current index has reached the last dot, the flag latches true, and IsSolved reports it from then
 * on.
 */
using UnityEngine;

namespace Puzzles.Dots {
	public class DotsPuzzle : AbstractPuzzle {

        [Header( "Dots Puzzle Properties" )]
        [SerializeField] private DotsPuzzleInteractionLayer _interactionLayer;
        [SerializeField] private DotsPuzzleImageLayer _revealLayer;

        private bool _isSolvedOnTouchEnd;
        public override bool IsSolved { get { return _isSolvedOnTouchEnd; } }

        protected override void Start() {
            base.Start();
            TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;
        }

        private void OnTouchEnd( TouchInfo touch ) {
            if( !_isSolvedOnTouchEnd ) {
                // With 5 dots, the puzzle counts as solved if CurrentIndex is 4 or more when a
                // touch ends.
                _isSolvedOnTouchEnd = (_interactionLayer.CurrentIndex >= (_interactionLayer._dots.Count-1));
            }
        }
    }// End Script
}// End Namespace
