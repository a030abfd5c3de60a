/*
 * Fades a sprite's alpha to 1 or 0 over one second of Time.time, starting fully opaque or fully
 * transparent depending on _startVisible. Its private StartCoroutine stops the previous fade
 * before starting a new one, so only one fade runs at a time.
 */
using UnityEngine;
using System.Collections;

namespace Levels.Map2 {
	public class Map2LevelShakeHint : AbstractMonoBehaviour {
		[SerializeField]
		private SpriteRenderer _sprite;
		[SerializeField]
		private bool _startVisible;
		private IEnumerator _coroutine;

		protected override void Start() {
			base.Start();
			if (_startVisible) {
				SetAlpha(1f);
			} else {
				SetAlpha(0f);
			}
		}

		public void Show() {
			StartCoroutine(coroutine_FadeToAlpha(1f));
		}

		public void Hide() {
			StartCoroutine(coroutine_FadeToAlpha(0f));
		}

		private void StartCoroutine(IEnumerator coroutine) {
			if (_coroutine != null) {
				StopCoroutine(_coroutine);
			}
			_coroutine = coroutine;
			base.StartCoroutine(_coroutine);
		}

		private void SetAlpha(float alpha) {
			_sprite.color = _sprite.color.ToAlpha(alpha);
		}

		private IEnumerator coroutine_FadeToAlpha(float alpha) {
			float startTime = Time.time;
			float endTime = startTime + 1f;
			// Starts from the sprite's current alpha, so a fade that interrupts another one
			// carries on from where it was stopped.
			float startAlpha = _sprite.color.a;
			float endAlpha = alpha;

			while (Time.time < endTime) {
				float t = Mathf.InverseLerp(startTime, endTime, Time.time);
				SetAlpha(Mathf.Lerp(startAlpha, endAlpha, t));
				yield return null;
			}

			// Sets the exact target, because the loop ends before t reaches 1.
			SetAlpha(endAlpha);
		}
	}
}
