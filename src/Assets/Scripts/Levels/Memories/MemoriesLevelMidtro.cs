/*
 * Plays the interlude between the art and math stages: a figure slides in, the collage frame
 * crossfades to the math frame, and a next button appears. Awake caches the region component and
 * hooks the button. Start hides the button, the math images and the figure, and StartAnimation
 * runs the sequence. Pressing the button raises OnCompleteEvent, which the level uses to begin the
 * math puzzles.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Levels.Memories
{
    public class MemoriesLevelMidtro : AbstractMonoBehaviour
    {
        [SerializeField] private Image _collageForeground;
        [SerializeField] private Image _collageBackground;
        [SerializeField] private Image _mathForeground;
        [SerializeField] private Image _mathBackground;
        [SerializeField] private Image _mum;
        [SerializeField] private NavButton _nextButton;

        private CameraRegionComponent _cameraRegion;

        public System.Action OnCompleteEvent;
        
        /// <summary>
        /// Null when no CameraRegionComponent sits on this object.
        /// </summary>
        public CameraRegion CameraRegion => _cameraRegion ? _cameraRegion.region : null;
        
        protected override void Awake()
        {
            base.Awake();
            _cameraRegion = GetComponent<CameraRegionComponent>();
            _nextButton.OnClickEvent += OnNextButtonPressed;
        }

        protected override void Start()
        {
            base.Start();
            _nextButton.SetStateImmediate(NavButtonState.Hidden);

            _mathBackground.enabled = false;
            _mathForeground.enabled = false;
            _mum.enabled = false;
        }

        [Button]
        public void StartAnimation()
        {
            StartCoroutine(coroutine_Animation());
        }

        private void OnNextButtonPressed()
        {
            OnCompleteEvent?.Invoke();
            
            _nextButton.SetState(NavButtonState.Hidden);
        }

        private void CrossfadeFrames(float t)
        {
            // The collage images take the ease of 1−t and the math images the ease of t, so as t
            // runs from 0 to 1 the collage fades out while the math frame fades in.
            var alpha1 = Easing.Ease(Easing.Type.SineOut, 0f, 1f, 1-t);
            var alpha2 = Easing.Ease(Easing.Type.SineOut, 0f, 1f, t);

            _collageBackground.color = _collageBackground.color.ToAlpha(alpha1);
            _collageForeground.color = _collageForeground.color.ToAlpha(alpha1);
            
            _mathForeground.color = _mathForeground.color.ToAlpha(alpha2);
            _mathBackground.color = _mathBackground.color.ToAlpha(alpha2);
        }
        
        private IEnumerator coroutine_Animation()
        {
            yield return new WaitForSeconds(1f);
            
            _mum.enabled = true;
            
            // The figure starts 1200 units left of its placed position and slides back to it over
            // 2 seconds.
            yield return Easing.TweenLocalPosition(_mum.transform, _mum.transform.localPosition + Vector3.left * 1200, _mum.transform.localPosition, 2, Easing.Type.QuartInOut);
            
            yield return new WaitForSeconds(1f);
            
            _mathBackground.enabled = true;
            _mathForeground.enabled = true;
            
            yield return Easing.TweenValue(0f, 1f, 0.5f, Easing.Type.Linear, CrossfadeFrames);
            
            yield return new WaitForSeconds(0.5f);
            
            _nextButton.SetState(NavButtonState.Visible);
        }
    }
}
