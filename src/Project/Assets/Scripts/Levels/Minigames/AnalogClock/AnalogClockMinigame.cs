/*
 * Lets the player turn a clock dial by dragging around its centre, and shows the accumulated time
 * on hour, minute and second hands. A press records the pointer's angle around the dial. Each drag
 * step converts the new angle into the shortest signed change in turns, adds it to the running
 * total, fires a selection haptic every twelfth of a turn and passes the change to OnChangedEvent.
 * Update derives the hand angles from the total each frame and rotates whichever hands are
 * assigned. SetInteractable blocks new presses and haptics.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Levels.Minigames.AnalogClock 
{
    public class AnalogClockMinigame : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        #region INSPECTOR

            [SerializeField]
            private Transform _hourHand = default;

            [SerializeField]
            private Transform _minuteHand = default;

            [SerializeField]
            private Transform _secondHand = default;

        #endregion

        /// <summary>
        /// Degrees per unit for each hand: 30 per hour, 6 per minute and, by reusing the minute
        /// value, 6 per second.
        /// </summary>
        private const float HOURS_TO_DEGREES = 360.0f / 12.0f;
        private const float MINUTES_TO_DEGREES = 360.0f / 60.0f;
        private const float SECONDS_TO_DEGREES = MINUTES_TO_DEGREES;
        private const float START_DELTA = 0.05f;

        /// <summary>
        /// Rotations are in turns, where 0..1 is one full circle measured clockwise from the 3
        /// o'clock direction.
        /// </summary>
        private float _lastTouchNormalizedRotation;
        private float _totalNormalizedRotation;
        private float _previousHapticRotation;

        private PointerEventData _currentTouch;
        private bool _isInteractable = true;
        
        public delegate void OnChangeHandler(float delta);
        public event OnChangeHandler OnChangedEvent = default;
        /// <summary>
        /// Read and write access to the accumulated turns; a written value shows on the hands at
        /// the next Update.
        /// </summary>
        public float TotalDelta { get => _totalNormalizedRotation; set => _totalNormalizedRotation = value; }

        /// <summary>
        /// One turn equals 60 minutes, so Hours equals the turn count and Seconds is 3600 times it.
        /// Per turn, the minute hand rotates 360°, the hour hand 30° and the second hand 60 full
        /// circles; the start value 0.05 is 3 minutes.
        /// </summary>
        public float Seconds { get { return Minutes * 60.0f; } }
        public float Minutes { get { return _totalNormalizedRotation * 60.0f; } }
        public float Hours { get { return Minutes / 60.0f; } }

        protected override void Awake()
        {
            base.Awake();

            // The starting delta resolves sometimes showing 720 degress instead of 0,
            // which results in the clock being at 11.50pm instead of midnight
            _totalNormalizedRotation = START_DELTA;
        }

        protected override void Update()
        {
            base.Update();

            if (_hourHand != null)
            {
                // Angles are negated because a positive Euler z rotation is counterclockwise, so
                // growing time turns the hands clockwise.
                _hourHand.localRotation = Quaternion.Euler(0, 0, Hours * -HOURS_TO_DEGREES);
            }

            if (_minuteHand != null)
            {
                _minuteHand.localRotation = Quaternion.Euler(0, 0, Minutes * -MINUTES_TO_DEGREES);
            }

            if (_secondHand != null)
            {
                _secondHand.localRotation = Quaternion.Euler(0, 0, Seconds * -SECONDS_TO_DEGREES);
            }
        }

        // Input

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_isInteractable == false) { return; }
            // Only the first pointer is tracked; its starting angle seeds GetDelta, so the first
            // drag step is measured from where the finger landed.
            if (_currentTouch != null) { return; }    

            _currentTouch = eventData;
            _lastTouchNormalizedRotation = GetNormalizedRotationFromPoint(eventData.position);
        }

        public void OnDrag(PointerEventData eventData) 
        {
            if (eventData != _currentTouch)
            {
                return;
            }

            // OnDrag does not check _isInteractable, so a drag that began before
            // SetInteractable(false) keeps changing the total and raising OnChangedEvent.
            float delta = GetDelta(eventData.position);

            _totalNormalizedRotation += delta;

            float totalDelta = Mathf.Abs(_totalNormalizedRotation - _previousHapticRotation);

            // The threshold is 30/360, one twelfth of a turn, and the reference moves on even when
            // the haptic is suppressed.
            if (totalDelta > HOURS_TO_DEGREES / 360f)
            {
                if (_isInteractable == true)
                {
                    HapticFeedback.Trigger(HapticFeedbackPattern.SelectionChange);
                }

                _previousHapticRotation = _totalNormalizedRotation;
            }

            if (OnChangedEvent != null)
            {
                OnChangedEvent(delta);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_currentTouch != eventData)
            {
                return;
            }

            _currentTouch = null;
        }

        public void SetInteractable(bool isInteractable) 
        {
            if (isInteractable == _isInteractable) { return; }

            // Also enables or disables any Collider2D on this object; without one, only the flag
            // changes.
            Collider2D collider = GetComponent<Collider2D>();

            if (collider != null)
            {
                collider.enabled = isInteractable;
            }

            _isInteractable = isInteractable;
        }

        private float GetDelta(Vector2 touchPosition)
        {
            float currentNormalizedRotation = GetNormalizedRotationFromPoint(touchPosition);

            // Both directions are wrapped into 0..1 and the shorter one wins, positive for
            // clockwise. With last 0.95 and current 0.05, forward is 0.9 and backward is 0.1, so
            // the delta is +0.1 across the wrap rather than -0.9.
            float forward = Mathf.Repeat(_lastTouchNormalizedRotation - currentNormalizedRotation, 1);
            float backward = Mathf.Repeat(currentNormalizedRotation - _lastTouchNormalizedRotation, 1);

            float delta = (forward < backward) ? -forward : backward;
            
            _lastTouchNormalizedRotation = currentNormalizedRotation;

            return delta;
        }

        private float GetNormalizedRotationFromPoint(Vector2 screenPoint)
        {
            // The dial centre is projected with the level camera, not Camera.main.
            Vector2 center = LevelCamera.Instance.Camera.WorldToScreenPoint(transform.position);
            // Atan2 of (center - point) plus 180 is the point's counterclockwise angle around the
            // centre, in (0, 360]. Subtracting it from 360 and dividing by 360 gives a clockwise
            // fraction: a point straight below the centre gives 0.25, and one straight above gives
            // 0.75.
            float angle = (360 - (Mathf.Atan2(center.y - screenPoint.y, center.x - screenPoint.x) * Mathf.Rad2Deg + 180)) / 360;

            return angle;
        }
    }
}
