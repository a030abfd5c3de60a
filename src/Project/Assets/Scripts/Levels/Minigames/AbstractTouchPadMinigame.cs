/*
 * Turns pointer input on a UI rectangle into positions normalized to the rect, plus per-step
 * deltas for subclasses. A single pointer is captured on press. Begin-drag records its starting
 * normalized position. Each drag step reports the move since the previous step through
 * OnInteraction and OnInteractionEvent, and release reports the last move before freeing the
 * pointer. Press and release fire heavy and light haptics. OnInteraction keeps a running total of
 * movement and triggers selection haptics at intervals, so an override that skips the base call
 * loses that feedback.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Levels.Minigames 
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class AbstractTouchPadMinigame : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler
    {
        public delegate void OnInteractionHandler(Vector2 normalizedDelta);
        public event OnInteractionHandler OnInteractionEvent = default;

        protected RectTransform _rectTransform = default;
        private CanvasGroup _canvasGroup = default;

        /// <summary>
        /// The one pointer this pad follows; while it is set, further presses are ignored and the
        /// other handlers drop events from any other pointer.
        /// </summary>
        private PointerEventData _touch = default;

        /// <summary>
        /// Normalized position of the previous drag step, set on begin-drag and after each drag
        /// step; every reported delta is measured from it.
        /// </summary>
        protected Vector2 _lastTouchPosition;
        protected bool IsTouching { get; private set; }
        protected bool IsDragging { get; private set; }

        private float _totalDelta;
        private float _previousHapticDelta;


        protected override void Awake()
        {
            base.Awake();

            _rectTransform = GetComponent<RectTransform>();
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        public void DisableInput()
        {
            if (IsTouching == true)
            {
                // Passing the stored pointer satisfies OnPointerUp's identity check, so a held
                // touch is released as if lifted, with its final delta and light haptic.
                OnPointerUp(_touch);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (_touch != null)
            {
                return;
            }

            _touch = eventData;
            IsTouching = true;

            Vector2 position = Vector2.zero;
            bool success = GetLocalNormalizedTouchPosition(eventData.position, out position);

            if (success == true)
            {
                HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);
                // A press reports a zero delta, so it adds nothing to the haptic distance total.
                OnInteraction(position, Vector2.zero);
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (_touch == null)
            {
                return;
            }

            if (_touch != eventData)
            {
                return;
            }

            _touch = null;
            IsTouching = false;

            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);

            Vector2 position = Vector2.zero;
            bool success = GetLocalNormalizedTouchPosition(eventData.position, out position);

            if (success == true)
            {
                Vector2 delta = position - _lastTouchPosition;
                OnInteraction(position, delta);
            }

            IsDragging = false;
        }

        public virtual void OnBeginDrag(PointerEventData eventData) 
        {
            if (eventData != _touch)
            {
                return;
            }

            IsDragging = true;

            GetLocalNormalizedTouchPosition(eventData.position, out _lastTouchPosition);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData != _touch)
            {
                return;
            }

            // Moves while the pointer is off this object are dropped without updating
            // _lastTouchPosition, so the first move back onto it reports the whole jump as one
            // delta.
            if (eventData.hovered.Contains(gameObject) == false)
            {
                return;
            }

            Vector2 position = Vector2.zero;
            bool success = GetLocalNormalizedTouchPosition(eventData.position, out position);

            if (success == true)
            {
                Vector2 delta = position - _lastTouchPosition;
                OnInteraction(position, delta);

                if (OnInteractionEvent != null)
                {
                    OnInteractionEvent(delta);
                }
                
                // Updated only after the delta is sent, so OnInteraction and listeners both see
                // the change since the previous step.
                _lastTouchPosition = position;
            }
        }

        public bool GetLocalTouchPosition(Vector2 screenPosition, out Vector2 output)
        {
            // Camera.main is used as the event camera; the call returns false when the screen
            // point can't be projected onto the rect's plane.
            return RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, screenPosition, Camera.main, out output);
        }

        public bool GetLocalNormalizedTouchPosition(Vector2 screenPosition, out Vector2 output)
        {
            Vector2 position = Vector2.zero;

            if (GetLocalTouchPosition(screenPosition, out position) == true)
            {
                Rect rect = _rectTransform.rect;

                // Each axis goes through MathUtils.GetPercentage against the rect's min and max
                // edges, so the result is relative to the rect's size rather than in local units.
                Vector2 normalizedPosition = new Vector2(
                    MathUtils.GetPercentage(rect.xMin, rect.xMax, position.x),
                    MathUtils.GetPercentage(rect.yMin, rect.yMax, position.y));

                output = normalizedPosition;
                return true;
            }

            // On failure the output is zero and every caller skips its interaction.
            output = Vector2.zero;
            return false;
        }
    
        protected virtual void OnInteraction(Vector2 normalizedPosition, Vector2 delta)
        {
            // Movement is summed as |dx| + |dy|, and a selection haptic fires each time the sum
            // grows by more than 0.08 since the last one. Deltas (0.03, 0.02) then (0.02, 0.02)
            // add 0.05 then 0.04, giving 0.09 > 0.08, so it fires and 0.09 becomes the new
            // reference.
            _totalDelta += Mathf.Abs(delta.x) + Mathf.Abs(delta.y);

            if (_totalDelta - _previousHapticDelta > 0.08f)
            {
                HapticFeedback.Trigger(HapticFeedbackPattern.SelectionChange);
                _previousHapticDelta = _totalDelta;
            }
        }
    }
}
