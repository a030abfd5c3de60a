/*
 * Wraps one room sprite and, in Awake, caches its renderer, optional Touchable and collider, and
 * starting local position. FadeTo tweens alpha to a target over 0.2 seconds. Shake jitters the
 * sprite around its start position for half a second with fading strength. Each of these stops its
 * own previous coroutine before restarting, so repeated calls do not stack.
 */
namespace Levels.Inspiration {

	using UnityEngine;
	using System.Collections;

	[RequireComponent(typeof(SpriteRenderer))]
	public class InspirationLevelRoomSprite : AbstractMonoBehaviour {
		
		public Touchable Touchable { get { return _touchable; } }

		private SpriteRenderer _renderer;
		private Touchable _touchable;
		private Collider2D _collider;
		private IEnumerator _fadeCoroutine;
		private IEnumerator _shakeCoroutine;
		private Vector3 _startPosition;

		protected override void Awake() {
			base.Awake();

			_touchable = GetComponent<Touchable>();
			_collider = GetComponent<Collider2D>();
			_renderer = GetComponent<SpriteRenderer>();
			_startPosition = transform.localPosition;
		}

		public void DisableInput() {
			if (_touchable != null) {
				_touchable.enabled = false;
			}

			if (_collider != null) {
				_collider.enabled = false;
			}
		}

		public void SetAlpha(float alpha) {
			var color = _renderer.color;
			color.a = alpha;
			_renderer.color = color;
		}

		public void FadeTo(float alpha) {
			if (_fadeCoroutine != null) {
				StopCoroutine(_fadeCoroutine);
			}

			_fadeCoroutine = coroutine_FadeTo(alpha);
			StartCoroutine(_fadeCoroutine);
		}

		private IEnumerator coroutine_FadeTo(float alpha) {
			// The fade starts from the current alpha, so an interrupted fade continues from where
			// it stopped.
			yield return TweenValue(
        _renderer.color.a,
        alpha,
        0.2f,
        Easing.Type.Linear,
        SetAlpha
      );
		}

		public void Shake() {
			if (_shakeCoroutine != null) {
				StopCoroutine(_shakeCoroutine);
			}

			_shakeCoroutine = coroutine_Shake();
			StartCoroutine(_shakeCoroutine);
		}

		private IEnumerator coroutine_Shake() {

			var t = 0f;

			while(t < 0.5f) {
				var val = t / 0.5f;
				var shake = default(Vector3);
				shake.x = UnityEngine.Random.Range(-0.0025f, 0.0025f);
				shake.y = UnityEngine.Random.Range(-0.0025f, 0.0025f);
				// The jitter range of ±0.0025 is scaled by 1 − t/0.5, so at t = 0.25 the maximum
				// offset is 0.00125.
				transform.localPosition = _startPosition + shake * (1f - val);
				t += LocalDeltaTime;
				yield return null;
			}

			// Restores the exact start position, because the last jittered frame may leave the
			// sprite slightly off.
			transform.localPosition = _startPosition;
		}
	}
}
