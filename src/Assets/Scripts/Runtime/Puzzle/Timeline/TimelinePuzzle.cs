/*
 * Solved by progress: Progress is clamped to 0..1 on every set, and each Update marks the puzzle
 * solved at 1, or unsolved again if progress falls below.
 */
namespace Puzzles.Timeline {
    public class TimelinePuzzle : AbstractPuzzle {
        private float _progress;

        public float Progress {
            get {
                return _progress;
            }
            set {
                _progress = value;
                Clamp();
            }
        }

        protected override void Update() {
            base.Update();
            _isSolved = _progress >= 1f;
        }

        private void Clamp() {
            _progress = UnityEngine.Mathf.Clamp01(_progress);
        }
    }
}
