/*
 * Lets taps push a TimelinePuzzle's Progress forward while it drains back on its own. Each
 * accepted tap adds 0.01. Once 0.3 seconds pass without a tap, Update subtracts LocalDeltaTime /
 * 10 per frame, so a drop of 1 takes ten seconds. Single mode uses the centre button, while Double
 * mode uses left and right, which must alternate. The puzzle comes from the TimelinePuzzle
 * component on this GameObject.
 */
namespace Levels.Crush {
    using UnityEngine;

    using Puzzles.Timeline;

    public class CrushLevelTimelineController : AbstractMonoBehaviour {
        //============================================================
        // ENUMERATIONS
        //============================================================
        public enum ButtonMode {
            Single,
            Double
        }

        //============================================================
        // FIELDS
        //============================================================
        //--------------------------------------
        // Constants	
        //--------------------------------------

        private const float RETURN_TIME = 10f;
        private const float PRESS_INCREMENT = 0.01f;
        private const float PRESS_RETURN_DELAY = 0.3f;

        /// <summary>
        /// Side marks kept in _lastDoubleButton. Its default of 0 matches neither, so the first
        /// press on either side counts.
        /// </summary>
        private const int BUTTON_ID_LEFT = -1;
        private const int BUTTON_ID_RIGHT = 1;

        //--------------------------------------
        // Serialized Fields
        //--------------------------------------
        [Header("Buttons")]
        [SerializeField] private ButtonMode _buttonMode;
        [SerializeField] private UISimpleButton _buttonCenter;
        [SerializeField] private UISimpleButton _buttonLeft;
        [SerializeField] private UISimpleButton _buttonRight;

        //--------------------------------------
        // Private
        //--------------------------------------

        private TimelinePuzzle _puzzle;

        private float _lastPressTime;
        private int _lastDoubleButton;        

        //============================================================
        // UNITY METHODS
        //============================================================
        //--------------------------------------
        // Common
        //--------------------------------------
        protected override void Awake() {
            base.Awake();

            _puzzle = GetComponent<TimelinePuzzle>();
            _buttonCenter.OnClickEvent += OnButtonCenterPressed;
            _buttonLeft.OnClickEvent += OnButtonLeftPressed;
            _buttonRight.OnClickEvent += OnButtonRightPressed;

            // Button visibility is set once here; changing _buttonMode later has no effect until
            // SetupButtons runs again.
            SetupButtons();
        }

        private void OnButtonCenterPressed() {
            // Left and right presses also land here, so all modes share the increment and the
            // pause before draining.
            _lastPressTime = Time.time;
            float iterations = PRESS_INCREMENT;
            _puzzle.Progress += iterations;
        }

        private void OnButtonRightPressed() {
            // Example: presses L, L, R add 0.01 twice; the second L is dropped because the same
            // side came last.
            if (_lastDoubleButton == BUTTON_ID_RIGHT) {
                return;
            }

            _lastDoubleButton = BUTTON_ID_RIGHT;
            OnButtonCenterPressed();
        }

        private void OnButtonLeftPressed() {
            if (_lastDoubleButton == BUTTON_ID_LEFT) {
                return;
            }

            _lastDoubleButton = BUTTON_ID_LEFT;
            OnButtonCenterPressed();
        }

        protected override void Update() {
            base.Update();

            // Nothing drains within 0.3 seconds of the last accepted press.
            if (Time.time - _lastPressTime < PRESS_RETURN_DELAY) {
                return;
            }

            // Example: with a step of 1/60, this subtracts about 0.0017 per frame.
            _puzzle.Progress -= LocalDeltaTime / RETURN_TIME;
        }

        private void SetupButtons() {
            switch (_buttonMode) {
                // Any other enum value leaves all three buttons as they were and logs a warning.
                default:
                    Debug.LogWarning("[CrushTimelineController] ButtonMode." + _buttonMode + " has not been configured");
                    break;
                case ButtonMode.Single:
                    _buttonCenter.gameObject.SetActive(true);
                    _buttonLeft.gameObject.SetActive(false);
                    _buttonRight.gameObject.SetActive(false);
                    break;
                case ButtonMode.Double:
                    _buttonCenter.gameObject.SetActive(false);
                    _buttonLeft.gameObject.SetActive(true);
                    _buttonRight.gameObject.SetActive(true);
                    break;
            }
        }
    }
}
