/*
 * A tappable customer that swaps its before sprites for its after sprites once and reports the tap
 * through OnCompleteEvent. Its button collider starts disabled, is enabled from outside through
 * EnableCollider, and is disabled again after the first press.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Levels.MoveOn
{
    [RequireComponent(typeof(CameraRegionComponent))]
    public class MoveOnLevelPanelStoreCustomer : AbstractMonoBehaviour
    {
        [SerializeField]
        private UISimpleButton _button;
        [SerializeField]
        private SpriteRenderer[] _beforeSprites;
        [SerializeField]
        private SpriteRenderer[] _afterSprites;

        private CameraRegionComponent _cameraRegionComponent;
        private bool _hasPressed;
        private Collider2D _collider;

        public System.Action OnCompleteEvent;

        /// <summary>
        /// Reads the region cached in Start, so it is only usable after Start has run.
        /// </summary>
        public CameraRegion CameraRegion { get { return _cameraRegionComponent.region; } }

        protected override void Start()
        {
            base.Start();
            _button.OnClickEvent += OnButtonPressed;
            if (_afterSprites != null)
            {
                SetAfterSpritesAlpha(0f);
            }
            if (_beforeSprites != null)
            {
                SetBeforeSpritesAlpha(1f);
            }
            _cameraRegionComponent = GetComponent<CameraRegionComponent>();
            _collider = _button.GetComponent<Collider2D>();
            // The collider stays off until EnableCollider is called, so the customer can't be
            // tapped before the store panel turns it on.
            _collider.enabled = false;
        }

        public void EnableCollider()
        {
            _collider.enabled = true;
        }

        private void SetBeforeSpritesAlpha(float alpha)
        {
            foreach (SpriteRenderer sprite in _beforeSprites)
            {
                sprite.color = sprite.color.ToAlpha(alpha);
            }
        }

        private void SetAfterSpritesAlpha(float alpha)
        {
            foreach (SpriteRenderer sprite in _afterSprites)
            {
                sprite.color = sprite.color.ToAlpha(alpha);
            }
        }

        private void OnButtonPressed()
        {
            // _hasPressed keeps a second click from raising OnCompleteEvent again.
            if (_hasPressed)
            {
                return;
            }
            _hasPressed = true;
            StartCoroutine(coroutine_FadeIn());
            _collider.enabled = false;
        }

        private IEnumerator coroutine_FadeIn()
        {
            // The event fires before the fade begins, so listeners react at the moment of the tap.
            if (OnCompleteEvent != null)
            {
                OnCompleteEvent.Invoke();
            }

            if (_beforeSprites != null)
            {
                // This tween is not awaited: both fades run together over half a second, and the
                // coroutine waits only on the after-sprite fade.
                Easing.TweenValue(1f, 0f, 0.5f, Easing.Type.QuadIn, SetBeforeSpritesAlpha);
            }
            if (_afterSprites != null)
            {
                yield return Easing.TweenValue(0f, 1f, 0.5f, Easing.Type.QuadIn, SetAfterSpritesAlpha);
            }
        }
    }
}
