/*
 * Bobs this object down by _distance and back up in a loop once the parent frame group reports a
 * scroll. Nothing here sets _running back to false, so once Run is called the loop keeps going.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Levels.Bubbles {
	public class BubblesLevelHeadbob : AbstractMonoBehaviour {
		private const Easing.Type EASE_DOWN = Easing.Type.QuadOut;
		private const Easing.Type EASE_UP = Easing.Type.HalfSineOut;
		private const float TIME_DOWN = 0.6f;
		private const float TIME_UP = 0.8f;

		/// <summary>
		/// Multiplies both step times, so a larger value is slower: at 1 a cycle takes 0.6 + 0.8 =
		/// 1.4 seconds, and at 2 it takes 2.8.
		/// </summary>
		[SerializeField] private float _speed = 1f;
		[SerializeField] private float _distance = 0.01f;

		private bool _running;
		private Vector3 _initialPosition;
		private BubblesLevelFrameGroup _frameGroup;

		protected override void Start() {
			base.Start();
			_frameGroup = GetComponentInParent<BubblesLevelFrameGroup>();
			_frameGroup.OnFrameScrolled += Run;
			_initialPosition = transform.localPosition;
		}

		[Button]
		private void Run() {
			_running = true;
			StartCoroutine(Coroutine_Headbob());
		}

		private IEnumerator Coroutine_Headbob() {
			while(_running) {
				// Move down
				yield return Easing.TweenLocalPosition(transform, _initialPosition, _initialPosition + Vector3.down * _distance, TIME_DOWN * _speed, Easing.Type.QuadOut);

				// Move up
				yield return Easing.TweenLocalPosition(transform, _initialPosition + Vector3.down * _distance, _initialPosition, TIME_UP * _speed, Easing.Type.HalfSineOut);
			}
		}
	}
}
