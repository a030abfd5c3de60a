/*
 * Panel built around a box puzzle: the puzzle's completion event only sets a flag, and Update
 * completes the content node once that node is in the Started state. Touch hints are handed to the
 * puzzle when the node starts.
 */
using Puzzles.Box;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.MovingOut3 {
    [RequireComponent(typeof(ContentNode))]
    public class MovingOut3LevelPanelBox : AbstractMovingOut3LevelPanel {

        [SerializeField]
        private BoxPuzzle _boxPuzzle;
        [SerializeField]
        private TouchHint _hintLeft;
        [SerializeField]
        private TouchHint _hintRight;

        private bool _complete;

        protected override void Awake() {
            base.Awake();

            _boxPuzzle.OnPuzzleCompleteEvent += OnBoxPuzzleComplete;
        }

        protected override void Update() {
            base.Update();

            // If the puzzle finishes before the node starts, the flag waits and the node completes
            // on the first frame after it reaches Started.
            if (_contentNode.CurrentState == ContentNode.State.Started && _complete) {
                _contentNode.CompleteNode();
            }
        }

        protected override void OnNodeStart() {
            base.OnNodeStart();

            _boxPuzzle.SetupHints(_hintLeft, _hintRight);
        }

        private void OnBoxPuzzleComplete(AbstractPuzzle puzzle) {
            _complete = true;
        }
    }
}
