/*
 * Alarm button that shakes until pressed, squashes while held, and slides off after release.
 * Update blends the scale by _pressInfluence and the anchored position by _positionInfluence every
 * frame. Show restarts the shake loop, pointer down stops it, and pointer up marks the alarm as
 * pressed and raises OnInteractionEvent. The CanvasGroup is exposed so other code can switch off
 * interaction.
 */
using System;

using System.Collections;

using UnityEngine;

using UnityEngine.EventSystems;

namespace Levels.Faded
{
    [RequireComponent (typeof (CanvasGroup))]
    public class FadedLevelGameAlarm : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public CanvasGroup CanvasGroup
        {
            get
            {
                return _canvasGroup;
            }
        }

        #region Event Handling

        public event Action OnInteractionEvent;
        public event Action OnShakeEvent;

        #endregion

        #region Private Properties

        private bool _isBeingPressed;
        private bool _wasPressed;

        private RectTransform _rectTransform;
        private CanvasGroup _canvasGroup;
        private Vector2 _startAnchorPosition;
        private Vector2 _outAnchoredPosition;
        private Vector3 _startScale;

        private float _pressInfluence;
        private float _positionInfluence;

        #endregion

        #region AbstractMonoBehaviour Implementation

        protected override void Awake ()
        {
            base.Awake ();

            _rectTransform = GetComponent<RectTransform> ();
            _canvasGroup = GetComponent<CanvasGroup> ();
            _startAnchorPosition = _rectTransform.anchoredPosition;
            _startScale = _rectTransform.localScale;

            // The off-screen target is 900 units below the resting anchor.
            _outAnchoredPosition = _startAnchorPosition + new Vector2 (0, -900);
            // Set true in Awake, so until Show clears it, Update drives the position blend with
            // the same flag it uses after a release.
            _wasPressed = true;
        }

        protected override void Update ()
        {
            base.Update ();

            if (_isBeingPressed)
            {
                _pressInfluence = MathUtils.FrameLerp (_pressInfluence, 0.1f, true);
                // Scale moves toward 80% of the start scale, eased with ExpoOut while the button
                // is held and with ElasticIn after release.
                _rectTransform.localScale = Vector3.LerpUnclamped (_startScale, _startScale * 0.8f, Easing.Ease (Easing.Type.ExpoOut, 0, 1, _pressInfluence));
            }
            else
            {
                _pressInfluence = MathUtils.FrameLerp (_pressInfluence, 0.8f, false);
                _rectTransform.localScale = Vector3.LerpUnclamped (_startScale, _startScale * 0.8f, Easing.Ease (Easing.Type.ElasticIn, 0, 1, _pressInfluence));
            }

            _positionInfluence = MathUtils.FrameLerp (_positionInfluence, 0.3f, _wasPressed);
            // Eases the position between the resting anchor and the off-screen point using
            // _positionInfluence as the parameter.
            _rectTransform.anchoredPosition = Easing.Vector2Ease (Easing.Type.QuintIn, _startAnchorPosition, _outAnchoredPosition, _positionInfluence);
        }

        #endregion

        public void Show ()
        {
            // Stops any earlier shake loop so that two loops never jitter the position at once.
            StopAllCoroutines ();

            ResetTransform ();
            StartCoroutine (coroutine_Shake ());
        }

        private void ResetTransform ()
        {
            _wasPressed = false;

            _rectTransform.anchoredPosition = _startAnchorPosition;
            _rectTransform.localScale = _startScale;
        }

        private IEnumerator coroutine_Shake ()
        {
            // Loops until StopAllCoroutines runs, from Show or OnPointerDown. Each cycle raises
            // OnShakeEvent, jitters for 0.45 s, then pauses 0.05 s.
            while (true)
            {
                if (OnShakeEvent != null)
                    OnShakeEvent ();

                float t = 0;
                while (t < 0.45f)
                {
                    // Random offsets of up to 25 units on each axis shrink linearly to 0. At t =
                    // 0.225, for example, the multiplier is 0.5.
                    _rectTransform.anchoredPosition = _startAnchorPosition + new Vector2 (UnityEngine.Random.Range (-25f, 25f), UnityEngine.Random.Range (-25f, 25f)) * (1 - (t / 0.45f));
                    t += LocalDeltaTime;
                    yield return null;
                }

                yield return new WaitForSeconds (0.05f);
            }
        }

        #region IPointerDownHandler, IPointerUpHandler Implementation

        public void OnPointerDown (PointerEventData eventData)
        {
            // Pressing ends the shake, and setting _pressInfluence to 1 starts the squash from
            // full strength.
            StopAllCoroutines ();

            _isBeingPressed = true;
            _pressInfluence = 1;
        }

        public void OnPointerUp (PointerEventData eventData)
        {
            _isBeingPressed = false;
            // Marks the alarm as pressed so Update's position blend moves it out, then notifies
            // listeners.
            _wasPressed = true;

            if (OnInteractionEvent != null)
                OnInteractionEvent ();
        }

        public void OnPointerClick (PointerEventData eventData)
        {
            
        }

        #endregion
    }
}
