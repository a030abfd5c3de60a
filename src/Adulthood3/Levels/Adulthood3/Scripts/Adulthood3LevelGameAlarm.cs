/*
 * A pressable UI alarm. Show resets its position and scale, activates one alarm panel chosen by
 * how many times it has been released, and starts a shake that loops until a press stops it,
 * raising OnShakeEvent and haptic ticks along the way. Releasing raises OnInteractionEvent and
 * flags the alarm as pressed. Update then eases it toward a point 1000 units below its resting
 * position, and its scale returns from the smaller size it took while held.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Levels.Adulthood3
{
    [RequireComponent(typeof(CanvasGroup))]
    public class Adulthood3LevelGameAlarm : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public event System.Action OnInteractionEvent;
        public event System.Action OnShakeEvent;

        [SerializeField] GameObject[] _alarmPanels;

        bool _isBeingPressed;
        bool _wasPressed;
        int _panelIndex;
        RectTransform _rectTransform;
        CanvasGroup _canvasGroup;
        Vector2 _startAnchorPosition;
        Vector2 _outAnchoredPosition;
        Vector3 _startScale;
        float _pressInfluence;
        float _positionInfluence;

        public CanvasGroup CanvasGroup { get { return _canvasGroup; } }

        protected override void Awake()
        {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
            _canvasGroup = GetComponent<CanvasGroup>();

            _startAnchorPosition = _rectTransform.anchoredPosition;
            _startScale = _rectTransform.localScale;
            _outAnchoredPosition = _startAnchorPosition + new Vector2(0, -1000f);

            // Starts true so that, until Show clears it, Update eases the alarm toward the lowered
            // position.
            _wasPressed = true;
        }

        protected override void Update()
        {
            base.Update();

            // Scale blends between the start size and 80% of it by _pressInfluence, which
            // OnPointerDown sets to 1. Held uses ExpoOut and released uses ElasticIn, each with
            // its own lerp rate.
            if(_isBeingPressed)
            {
                _pressInfluence = MathUtils.FrameLerp(_pressInfluence, 0.1f, true);
                _rectTransform.localScale = Vector3.LerpUnclamped(_startScale, _startScale * 0.8f, Easing.Ease(Easing.Type.ExpoOut, 0f, 1f, _pressInfluence));
            }
            else
            {
                _pressInfluence = MathUtils.FrameLerp(_pressInfluence, 0.8f, false);
                _rectTransform.localScale = Vector3.LerpUnclamped(_startScale, _startScale * 0.8f, Easing.Ease(Easing.Type.ElasticIn, 0f, 1f, _pressInfluence));
            }

            _positionInfluence = MathUtils.FrameLerp(_positionInfluence, 0.3f, _wasPressed);
            _rectTransform.anchoredPosition = Easing.Vector2Ease(Easing.Type.QuintIn, _startAnchorPosition, _outAnchoredPosition, _positionInfluence);
        }

        public void Show()
        {
            // Stopping coroutines first keeps repeated Show calls from stacking shake loops.
            StopAllCoroutines();
            ResetTransform();

            foreach(var d in _alarmPanels) d.SetActive(false);
            // The clamp keeps showing the last panel once releases outrun the array: with 3 panels
            // and _panelIndex 5, panel 2 is shown.
            _alarmPanels[Mathf.Clamp(_panelIndex, 0, _alarmPanels.Length-1)].SetActive(true);

            StartCoroutine(coroutine_Shake());
        }

        private void ResetTransform()
        {
            _wasPressed = false;
            _rectTransform.anchoredPosition = _startAnchorPosition;
            _rectTransform.localScale = _startScale;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Ends the shake as soon as the alarm is touched.
            StopAllCoroutines();
            _isBeingPressed = true;
            _pressInfluence = 1;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _isBeingPressed = false;

            _wasPressed = true;
            _panelIndex++;
            
            if(OnInteractionEvent != null)
                OnInteractionEvent();

            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
        }

        public void OnPointerClick(PointerEventData eventData)
        {

        }

        private IEnumerator coroutine_Shake()
        {
            float hapticTimer = 0;
            while(true)
            {
                if(OnShakeEvent != null) 
                    OnShakeEvent();

                var t = 0f;
                while(t < 0.45f)
                {
                    // Haptic ticks are limited to one per 0.01 s of Time.time, however often
                    // frames run.
                    if(Time.time - hapticTimer > 0.01f)
                    {
                        HapticFeedback.Trigger(HapticFeedbackPattern.SelectionChange);
                        hapticTimer = Time.time;
                    }
                    // Jitter shrinks linearly over each 0.45 s burst: up to ±25 per axis at t = 0,
                    // ±12.5 at t = 0.225, and near 0 at the end.
                    _rectTransform.anchoredPosition = _startAnchorPosition + new Vector2(UnityEngine.Random.Range(-25f, 25f), UnityEngine.Random.Range(-25f, 25f)) * (1 - (t / 0.45f));
                    t += LocalDeltaTime;
                    yield return null;
                }

                // Each cycle is one burst plus a 0.05 s pause; only StopAllCoroutines ends the
                // loop.
                yield return new WaitForSeconds(0.05f);
            }
        }
    }
}
