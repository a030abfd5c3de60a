/*
 * Runs the push minigame panel. As the minigame's value moves from 0 to 1, it blends the camera
 * background from _startColor to _endColor, fades out the title card and moves a referenced
 * transform vertically through _position. On completion, an end sequence fades the minigame's
 * button, hides the minigame, turns off the eyelid image and reveals the nav button, whose click
 * completes the content node.
 */
namespace Levels.WakeUp {
    using UnityEngine;
    using UnityEngine.UI;
    using Levels.Minigames.Push;
    using System.Collections;
    public class WakeUpLevelPanelPush : AbstractWakeUpLevelPanel {
        [Header("Panel properties")]
        [SerializeField]
        private PushMinigame _minigame;
        [SerializeField]
        private NavButton _button;
        [SerializeField]
        private Color _startColor;
        [SerializeField]
        private Color _endColor;
        [SerializeField]
        private Transform _florence;
        [SerializeField]
        private Image _eyelids;

        /// <summary>
        /// Range evaluated with the minigame value to give the referenced transform's y position.
        /// </summary>
        [SerializeField]
        private RangedFloat _position;
        [SerializeField]
        private CanvasGroup _titleCard;
        protected override void Start () {
            base.Start();
            _minigame.OnCompleteEvent += OnMinigameComplete;
            _minigame.OnValueChangedEvent += OnMinigameValueChanged;
            _button.OnClickEvent += OnNextButtonClick;
        }

        protected override void OnPanelStart () {
            base.OnPanelStart();
            _minigame.StartMinigame();
        }

        private void OnNextButtonClick () {
            CompleteContentNode();
        }

        private void OnMinigameValueChanged (float value) {
            LevelCamera.Instance.SetBackgroundColor(Color.Lerp(_startColor, _endColor, value));
            // The title card is fully visible at value 0 and gone at 1.
            _titleCard.alpha = 1f - value;
            _florence.SetPosition(y: _position.Evaluate(value));
        }

        private void OnMinigameComplete () {
            StartCoroutine(coroutine_EndAnimation());
        }

        private IEnumerator coroutine_EndAnimation () {
            // Takes the first UISimpleButton under the minigame and expects a SpriteRenderer on
            // the same object for the fade.
            UISimpleButton button = _minigame.GetComponentInChildren<UISimpleButton>();
            SpriteRenderer sprite = button.GetComponent<SpriteRenderer>();
            yield return Easing.TweenValue(1f, 0f, 0.5f, Easing.Type.Linear, (float t) => {
                sprite.color = sprite.color.ToAlpha(t);
            });
            // Each step waits for the previous one: the 0.5 s fade, deactivating the minigame, 1
            // s, eyelids off, 1 s, button shown.
            _minigame.gameObject.SetActive(false);
            yield return new WaitForSeconds(1.0f);
            _eyelids.enabled = false;
            yield return new WaitForSeconds(1.0f);
            _button.SetState(NavButtonState.Visible);
        }
    }
}
