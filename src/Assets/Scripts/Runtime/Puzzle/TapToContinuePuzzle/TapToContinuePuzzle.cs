/*
 * Solved by one touch ending on the _accept object; OnAccept marks the puzzle solved and disables
 * any 2D or 3D collider on that object so it cannot be touched again.
 */
using UnityEngine;

namespace Puzzles.TapToContinuePuzzle {
    public class TapToContinuePuzzle : AbstractPuzzle {
        [SerializeField]
        private Touchable _accept;

        protected override void Awake() {
            base.Awake();
            _accept.OnTouchEndEvent += OnAccept;
        }

        private void OnAccept(TouchInfo touch) {
            _isSolved = true;

            var collider2d = _accept.GetComponent<Collider2D>();
            if (collider2d != null) {
                collider2d.enabled = false;
            }

            var collider3d = _accept.GetComponent<Collider>();
            if (collider3d != null) {
                collider3d.enabled = false;
            }
        }
    }
}
