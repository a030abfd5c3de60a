/*
 * Drives a pan on a touch pad. While a drag is active the pan lifts toward the finger, grows
 * slightly and casts a longer shadow, and it settles back to the origin when released. OnBeginDrag
 * and OnDrag turn pointer positions into _position through the base class's GetLocalTouchPosition.
 * Update eases _floatingValue between 0 and 1 each frame and uses it to blend position, shadow
 * offset and scale. Update also adds to Progress from a multiplier whose target depends on whether
 * a drag is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Levels.Minigames.Cooking
{
    [RequireComponent(typeof(CanvasGroup))]
    public class CookingMinigame : AbstractTouchPadMinigame
    {
        #region Private Variables

        /// <summary>
        /// The shadow is pushed right and down by the same amount, blended by _floatingValue. For
        /// example, at 0.5 it sits 60 right and 60 down of the pan.
        /// </summary>
        private const float SHADOW_OFFSET = 20f;
        private const float SHADOW_OFFSET_FLOATING = 100f;

        private const float SCALE = 1f;
        private const float SCALE_FLOATING = 1.1f;

        private const float COOK_TIME = 4f;
        private const float SHAKE_TIME = 3f;

        // Refs.
        [SerializeField] private RectTransform _pan = null;
        [SerializeField] private RectTransform _panShadow = null;

        // State.
        private static readonly Vector2 PAN_TOUCH_OFFSET = new Vector2(0, 255f);

        /// <summary>
        /// Near 0 at rest and moving toward 1 while dragging; it weights the pan position, shadow
        /// offset and scale together.
        /// </summary>
        private float _floatingValue;
        private Vector2 _position;
        private Vector2 _touchOffset;

        private float _cookingMultiplier;
        private float _shakingMultiplier;

        #endregion

        #region Properties

        public float Progress { get; private set; }

        #endregion

        protected override void Update()
        {
            base.Update();

            // Update pos.
            _pan.anchoredPosition = Vector2.Lerp(Vector2.zero, _position, _floatingValue);

            // Animate floating.
            _floatingValue = Mathf.Lerp(_floatingValue, IsDragging ? 1.0f : 0.0f, LocalDeltaTime * 10f);

            // Update pan shadow.
            float shadowFloatValue = Mathf.Lerp(SHADOW_OFFSET, SHADOW_OFFSET_FLOATING, _floatingValue);
            // The shadow is placed from the pan position already set this frame, so the two move
            // together.
            _panShadow.anchoredPosition = _pan.anchoredPosition + new Vector2(shadowFloatValue, -shadowFloatValue);

            // Update pan scale.
            float floatScaleValue = Mathf.Lerp(SCALE, SCALE_FLOATING, _floatingValue);
            // The pan and its shadow share one scale, from 1 at rest up to 1.1 when fully lifted.
            _pan.localScale = Vector3.one * floatScaleValue;
            _panShadow.localScale = Vector3.one * floatScaleValue;

            // Shake when drag.
            // Cook when no drag.
            float shakeTime = IsDragging ? SHAKE_TIME : COOK_TIME;
            // The target passed in is SHAKE_TIME while dragging and COOK_TIME otherwise, chosen on
            // the line above.
            _shakingMultiplier = MathUtils.FrameLerp(_shakingMultiplier, shakeTime, IsDragging);

            // The two multipliers always sum to 1, so in the released branch below 1 -
            // _cookingMultiplier equals _shakingMultiplier.
            _cookingMultiplier = 1f - _shakingMultiplier;

            if (IsDragging)
            {
                // Progress is scaled by LocalDeltaTime, so it grows by at most the elapsed local
                // time per frame when the multiplier term is 1.
                Progress += LocalDeltaTime * (1 - _shakingMultiplier);
            }
            else
            {
                Progress += LocalDeltaTime * (1 - _cookingMultiplier);
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);

            if (GetLocalTouchPosition(eventData.position, out _position))
            {
                // The first touch point becomes the reference, and the pan is placed at
                // PAN_TOUCH_OFFSET, so every grab starts from the same lift above the origin
                // wherever the finger lands.
                _touchOffset = _position;
                _position = PAN_TOUCH_OFFSET;
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);

            // Because _position is an out argument, it is overwritten by the call even when the
            // call returns false.
            if (GetLocalTouchPosition(eventData.position, out _position))
            {
                // The pan follows the finger's movement since the drag began, added to
                // PAN_TOUCH_OFFSET. For example, begin at (100,50) and now at (130,40) gives
                // (30,245).
                _position += PAN_TOUCH_OFFSET - _touchOffset;
            }
        }
    }
}
