/*
 * Shrinks the object when its required Touchable reports a touch begin and springs it back on
 * touch end. Each event stops any running coroutine before starting the new one, so only one
 * animation drives the scale.
 */
using UnityEngine;
using System.Collections;

namespace Levels.Discovery2
{
	[RequireComponent(typeof(Touchable))]
	public class Discovery2LevelPlayButton : AbstractMonoBehaviour
	{
		private const float PRESSED_SCALE = 0.7f;

		private Vector3 _startScale;
		private Touchable _touchable;
		protected override void Awake()
		{
			base.Awake();

			// The rest scale is captured once; both animations scale relative to it.
			_startScale = transform.localScale;

			_touchable = GetComponent<Touchable>();
			_touchable.OnTouchBeginEvent += OnPointerDown;
			_touchable.OnTouchEndEvent += OnPointerUp;
		}

		public void OnPointerDown(TouchInfo touch)
		{
			StopAllCoroutines();
			StartCoroutine(coroutine_Down());
		}

		public void OnPointerUp(TouchInfo touch)
		{
			StopAllCoroutines();
			StartCoroutine(coroutine_Up());
		}

		/// <summary>
		/// Eases to 70% of rest scale over 0.05 s; the final assignment lands exactly on the end
		/// scale, because the loop stops before t reaches the duration.
		/// </summary>
		IEnumerator coroutine_Down()
		{
			float t = 0;

			Vector3 start = _startScale;
			Vector3 end = _startScale * PRESSED_SCALE;

			while (t < 0.05f)
			{
				float val = t / 0.05f;

				transform.localScale = Easing.Vector3Ease(Easing.Type.SineOut, start, end, val);

				t += LocalDeltaTime;
				yield return null;
			}

			transform.localScale = end;
		}

		/// <summary>
		/// Always starts from the fully pressed scale, even if the press animation was cut short,
		/// then springs back elastically over one second.
		/// </summary>
		IEnumerator coroutine_Up()
		{
			float t = 0;

			Vector3 start = _startScale * PRESSED_SCALE;
			Vector3 end = _startScale;

			while (t < 1)
			{
				float val = t / 1;

				transform.localScale = Easing.Vector3Ease(Easing.Type.ElasticOut, start, end, val);

				t += LocalDeltaTime;
				yield return null;
			}

			transform.localScale = end;
		}

	}
}
