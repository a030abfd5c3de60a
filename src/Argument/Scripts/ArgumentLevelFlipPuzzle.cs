/*
 * Stages the ending of a flip puzzle. Each flip from either side plays that side's sting and grows
 * that side's speech bubble. Completion runs a timed sequence that cross-fades a hug sprite in
 * while the listed renderers fade out. Start subscribes to the puzzle's three events and hides the
 * hug and both bubbles, so all three begin hidden. OnFadeToHugEvent fires just before the fade
 * starts, and OnPuzzleCompleteEvent fires half a second after the fade ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Puzzles.Flip;
using UnityEngine;

namespace Levels.Argument {
    public class ArgumentLevelFlipPuzzle : AbstractMonoBehaviour {
        /// <summary>
        /// An event, so outside code can only subscribe; OnPuzzleCompleteEvent below is a plain
        /// public delegate field and can also be assigned or invoked from outside.
        /// </summary>
        public event Action OnFadeToHugEvent;
        public Action OnPuzzleCompleteEvent;

        [SerializeField]
        private FlipPuzzle _puzzle;

        [SerializeField]
        private SpriteRenderer _hug;

        [SerializeField]
        private Transform _herBubble;

        [SerializeField]
        private Transform _hisBubble;

        [SerializeField]
        private SpriteRenderer[] _renderers;

        [Header("Audio")]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _stingFlorence;

        [SerializeField]
        private FMODUnity.StudioEventEmitter _stingKrish;

        protected override void Start() {
            base.Start();

            _puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
            _puzzle.OnAutomaticFlipped += OnHimFlipped;
            _puzzle.OnManualFlipped += OnHerFlipped;

            // Alpha 0 leaves the hug invisible and every renderer in _renderers fully opaque.
            SetHugAlpha(0f);

            _herBubble.localScale = Vector3.zero;
            _hisBubble.localScale = Vector3.zero;
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle) {
            StartCoroutine(coroutine_EndPuzzleAnimation());
        }

        private void OnHimFlipped() {
            TimeDelayedCallback(0f, () => {
                _stingKrish.Play();
                // The bubble grows from nothing to full size over 3 seconds.
                Easing.TweenScale(_hisBubble, Vector3.zero, Vector3.one, 3f, Easing.Type.ExpoOut);
            });
        }

        private void OnHerFlipped() {
            TimeDelayedCallback(0f, () => {
                _stingFlorence.Play();
                Easing.TweenScale(_herBubble, Vector3.zero, Vector3.one, 3f, Easing.Type.ExpoOut);
            });
        }

        /// <summary>
        /// The hug and the other renderers get complementary alphas. For example, 0.25 gives the
        /// hug 0.25 and each renderer 0.75, so the hug fades in exactly as they fade out.
        /// </summary>
        private void SetHugAlpha(float alpha) {
            _hug.color = _hug.color.ToAlpha(alpha);

            foreach (SpriteRenderer renderer in _renderers) {
                renderer.color = renderer.color.ToAlpha(1f - alpha);
            }
        }

        private IEnumerator coroutine_EndPuzzleAnimation() {
            // The total wait before the fade is 4 seconds, or 9 seconds when the manual side
            // flipped first. Completion is therefore raised 6.5 or 11.5 seconds after the puzzle
            // finishes.
            yield return new WaitForSeconds(4f);

            if (_puzzle.FirstSide == FlipPuzzle.Side.Manual) {
                yield return new WaitForSeconds(5f);
            }

            if (OnFadeToHugEvent != null) {
                OnFadeToHugEvent();
            }

            // Drives SetHugAlpha from 0 to 1 over 2 seconds and waits for it to finish.
            yield return Easing.TweenValue(
                0f,
                1f,
                2f,
                Easing.Type.QuadOut,
                SetHugAlpha
            );

            yield return new WaitForSeconds(0.5f);

            if (OnPuzzleCompleteEvent != null) {
                OnPuzzleCompleteEvent();
            }
        }
    }
}
