/*
 * Turns the drag events of up to two fingers into pan and zoom events. With one finger down, each
 * drag step raises OnPanEvent with that finger's movement. With two fingers down, either finger's
 * movement is projected onto the line between them and raised as OnZoomEvent. A third finger is
 * ignored, and lifting either tracked finger drops both.
 */
using UnityEngine;

namespace Puzzles.PhotoApp {
    public class PhotoAppPuzzleInput : AbstractMonoBehaviour {
        #region Properties
        public System.Action<Vector2> OnPanEvent;
        public System.Action<float> OnZoomEvent;
        #endregion

        /// <summary>
        /// Copies of the tracked touches, replaced after each drag so the next step measures from
        /// the latest positions.
        /// </summary>
        private TouchInfo _firstTouch;
        private TouchInfo _secondTouch;

        protected override void Start() {
            base.Start();
            TouchInputManager.Instance.OnDragBeginEvent += OnDragBegin;
            TouchInputManager.Instance.OnDragEvent += OnDrag;
            TouchInputManager.Instance.OnDragEndEvent += OnDragEnd;
        }

        private void OnDragBegin(TouchInfo touch) {
            if (_firstTouch != null) {
                if (_secondTouch != null) {
                    return;
                }
                _secondTouch = touch;
                return;
            }
            _firstTouch = touch;
        }

        private void OnDrag(TouchInfo touch) {
            if (_firstTouch != null && _firstTouch.fingerId == touch.fingerId) {
                if (_secondTouch == null) {
                    if (OnPanEvent != null) {
                        OnPanEvent(touch.deltaPosition);
                    }
                } else {
                    if (OnZoomEvent != null) {
                        // Dot of the move with the unit vector from second to first finger: moving
                        // the first finger 10 units straight away from the second gives +10,
                        // moving toward it gives -10.
                        float zoom = Vector2.Dot(touch.deltaPosition, (_firstTouch.position - _secondTouch.position).normalized);
                        OnZoomEvent(zoom);
                    }
                }
                _firstTouch = touch;
            } else if (_secondTouch != null && _secondTouch.fingerId == touch.fingerId) {
                if (OnZoomEvent != null) {
                    // The sign here is the reverse of the first finger's case: moving the second
                    // finger apart from the first gives a negative value.
                    float zoom = Vector2.Dot(touch.deltaPosition, (_firstTouch.position - _secondTouch.position).normalized);
                    OnZoomEvent(zoom);
                }
                _secondTouch = touch;
            }
        }

        private void OnDragEnd(TouchInfo touch) {
            if (_firstTouch != null && _firstTouch.fingerId == touch.fingerId) {
                // Either finger lifting clears both, so a remaining finger only pans once it
                // begins a new drag.
                _firstTouch = null;
                _secondTouch = null;
            }
            if (_secondTouch != null && _secondTouch.fingerId == touch.fingerId) {
                _firstTouch = null;
                _secondTouch = null;
            }
        }
    }
}
