/*
 * Fades and slides a tuner's dial in step with its parent CrashPuzzle. The dial is hidden at
 * Start, shown on the puzzle's show event and hidden on its complete event. Showing tweens alpha
 * from 0 to 1 while raising the dial by sinkDistance to its original height. Hiding reverses both
 * tweens. The collider is enabled on show and disabled on hide.
 */
using System;
using Puzzles.Tuning;
using UnityEngine;
using Levels.Crash;

namespace Puzzles {
	namespace Tuning {
		public class VisualTunerFader : AbstractMonoBehaviour {
			private const string ALPHA_PROPERTY = "_Alpha";

			public float fadeTime = 1f;
			public float sinkDistance = 0.2f;

			private Renderer _dial;
			private Vector3 _initialPosition;
			private CrashPuzzle _puzzle;
			private Collider _collider;

            protected override void Awake() {
				base.Awake();

				// A child named "Dial" with a Renderer is required here.
				_dial = transform.Find("Dial").GetComponent<Renderer>();
				_initialPosition = transform.position;
				_collider = GetComponentInChildren<Collider>();
				_puzzle = GetComponentInParent<CrashPuzzle>();
				// Without a CrashPuzzle parent nothing subscribes, so the dial stays hidden unless
				// Show is called directly.
				if (_puzzle != null) {
					_puzzle.OnPuzzleShowEvent += Show;
					_puzzle.OnPuzzleCompleteEvent += Hide;
				}
			}

            protected override void Start() {
				base.Start();

				HideImmediate();
			}

            public void HideImmediate() {
				SetAlpha(0);
				
				// The dial is placed at its original height rather than the sunk one, so a later
				// Show first jumps it down by sinkDistance before rising.
				transform.SetPosition(y: _initialPosition.y);
				_collider.enabled = false;
			}

            public void Show(AbstractPuzzle puzzle) {
				Easing.TweenValue(0, 1, fadeTime, Easing.Type.QuadOut, SetAlpha);
				TweenPosition(new Nullable3(y: _initialPosition.y - sinkDistance), new Nullable3(y: _initialPosition.y), 
				              fadeTime, Easing.Type.QuadOut);
				_collider.enabled = true;
			}

            public void Hide(AbstractPuzzle puzzle) {
				Easing.TweenValue(1, 0, fadeTime, Easing.Type.QuadOut, SetAlpha);
				TweenPosition(new Nullable3(y: _initialPosition.y), new Nullable3(y: _initialPosition.y - sinkDistance), 
				              fadeTime, Easing.Type.QuadOut);
				// The collider is turned off at once rather than when the fade ends, so the dial
				// cannot be touched while it fades out.
				_collider.enabled = false;
			}

            private void SetAlpha(float alpha) {
				_dial.material.SetFloat(ALPHA_PROPERTY, alpha);
			}
		}
	}
}
