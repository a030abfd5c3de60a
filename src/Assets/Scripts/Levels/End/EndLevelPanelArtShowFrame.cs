/*
 * One painting in the art show. Its button collider stays off until EnableCollider is called. The
 * first press fades in the image, pops in the plaque with an elastic scale and fades in the people
 * sprites. OnCompleteEvent fires at the start of that sequence, not at its end, so the owning
 * panel can move on while the fade plays.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Levels.End
{
    public class EndLevelPanelArtShowFrame : AbstractMonoBehaviour
    {
        [SerializeField] UISimpleButton _button;
        [SerializeField] SpriteRenderer _image;
        [SerializeField] SpriteRenderer _plaque;
        [SerializeField] SpriteRenderer[] _people;

        /// <summary>
        /// Looked up on this object in Start, so CameraRegion can be read only after Start has run.
        /// </summary>
        private CameraRegionComponent _cameraRegionComponent;
        private bool _hasPressed;
        private Collider2D _collider;

        public CameraRegion CameraRegion => _cameraRegionComponent.region;
        public System.Action OnCompleteEvent;

        protected override void Start()
        {
            
            base.Start();
            _button.OnClickEvent += OnButtonPressed;
            SetImageAlpha(0f);
            _plaque.gameObject.SetActive(false);
            if (_people != null)
            {
                SetForegroundAlpha(0f);
            }
            _cameraRegionComponent = GetComponent<CameraRegionComponent>();
            _collider = _button.GetComponent<Collider2D>();
            _collider.enabled = false;
        }

        public void EnableCollider()
        {
            _collider.enabled = true;
        }

        void SetImageAlpha(float alpha)
        { 
            _image.color = _image.color.ToAlpha(alpha);
        }

        void SetForegroundAlpha(float alpha)
        { 
            foreach (var person in _people)
            { 
                person.color = person.color.ToAlpha(alpha);
            }
        }

        void SetPlaqueAlpha(float alpha)
        {
            _plaque.color = _plaque.color.ToAlpha(alpha);
        }

        void PumpPlaque()
        {
            _plaque.gameObject.SetActive(true);
            // Starts at 85% scale and springs to full size over 1.1 s.
            Easing.TweenScale(_plaque.transform, Vector3.one * 0.85f, Vector3.one, 1.1f, Easing.Type.ElasticOut);
        }


        void OnButtonPressed()
        {
            // Repeat presses are ignored, and the collider is also turned off below.
            if (_hasPressed)
            { 
                return;
            }
            _hasPressed = true;
            // StartCoroutine runs coroutine_FadeIn up to its first yield, so OnCompleteEvent is
            // raised before the collider is disabled.
            StartCoroutine(coroutine_FadeIn());
            _collider.enabled = false;
        }

        IEnumerator coroutine_FadeIn()
        {
            OnCompleteEvent?.Invoke();
            // The image fade isn't awaited, so it runs alongside the plaque and people steps.
            Easing.TweenValue(0f, 1f, 0.5f, Easing.Type.QuadIn, SetImageAlpha);
            yield return WaitForSeconds(0.3f);
            PumpPlaque();
            if (_people != null)
            {
                yield return Easing.TweenValue(0f, 1f, 0.5f, Easing.Type.QuadIn, SetForegroundAlpha);
            }
        }
    }
}
