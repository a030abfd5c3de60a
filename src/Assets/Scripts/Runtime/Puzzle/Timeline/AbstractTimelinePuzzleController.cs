/*
 * Base for components that drive a TimelinePuzzle: subclasses set Progress, which keeps a local
 * copy and forwards each value to the assigned puzzle when there is one. There the value is
 * clamped to 0..1, and reaching 1 solves it.
 */
using UnityEngine;

namespace Puzzles.Timeline {
    public abstract class AbstractTimelinePuzzleController : AbstractMonoBehaviour {
        [SerializeField]
        protected TimelinePuzzle _timelinePuzzle;
        private float _progress;

        private TimelinePuzzle TimelinePuzzle {
            get {
                return _timelinePuzzle;
            }
        }

        public float Progress {
            get {
                return _progress;
            }
            protected set {
                _progress = value;
                if (_timelinePuzzle != null) {
                    _timelinePuzzle.Progress = _progress;
                }
            }
        }

        protected override void Awake() {
            base.Awake();
            _progress = 0;
        }
    }
}
