/*
 * Pulses this object's x and y scale around its initial scale with a sine wave. With _size 0.1, a
 * scale of 1 swings between 0.9 and 1.1, and the random _offset keeps separate instances out of
 * step.
 */
using UnityEngine;

namespace Levels.Bubbles {
	public class BubblesLevelTwinkle : AbstractMonoBehaviour {
		[SerializeField] private float _speed = 3f;
		[SerializeField] private float _size = 0.1f;

		private Vector3 _initialScale;
		private float _offset;

		protected override void Awake() {
			base.Awake();
			_initialScale = transform.localScale;
			_offset = Random.value * _speed;
		}

		protected override void Update() {
			base.Update();
			transform.localScale = _initialScale + new Vector3(Mathf.Sin(_offset + _speed * Time.time) * _size, Mathf.Sin(_offset + _speed * Time.time) * _size, 0f);
		}
	}
}
