/*
 * A level that subscribes to the completion events of two serialized puzzles at start. Both events
 * share one handler, which logs the name of whichever puzzle completed.
 */
namespace Levels.JigsawTest {
    using UnityEngine;

	public class JigsawPuzzleTestLevel : AbstractLevel {

        [SerializeField]
        private AbstractPuzzle _inner;

        [SerializeField]
        private AbstractPuzzle _outer;

        protected override void Start() {
            base.Start();

            _inner.OnPuzzleCompleteEvent += OnPuzzleComplete;
            _outer.OnPuzzleCompleteEvent += OnPuzzleComplete;
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle) {
            Debug.Log("Puzzle Complete: " + puzzle.Name);
        }
    }
}
