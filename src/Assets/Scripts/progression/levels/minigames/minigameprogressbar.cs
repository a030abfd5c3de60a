/*
 * Shows a progress value by sliding an inner bar sideways, and animates the whole bar's scale to
 * show, hide and pulse it. Setting Value moves the inner bar at once. Show, Hide and Pump each
 * stop the scale coroutine held in _scaleCoroutine before starting a new one, so only one scale
 * tween runs at a time. Awake stores the authored scale as the resting size for those tweens.
 */
using System.Collections;
using RektTransform;
using UnityEngine;

namespace Levels.Minigames
{
	public class MinigameProgressBar : AbstractMonoBehaviour
	{
		// Editor Values
		[SerializeField] [Range(0f, 1f)] private float _previewValue = 0f;

		// Serialized Values
		[SerializeField] private RectTransform _innerBar = null;

		// Data
		private Vector3 _startScale = Vector3.one;
		private IEnumerator _scaleCoroutine = null;
		private float _value = 0f;

        /// Properties
        public float Value
        {
            get { return _value; }
            set { _value = value; UpdateInnerBar(); }
        }

        /// Lifecycle
        protected override void Awake()
		{
            base.Awake();

			_startScale = transform.localScale;
			// The bar starts invisible until Show grows it from zero back to the scale stored
			// above.
			transform.localScale = Vector3.zero;

			Value = 0f;
        }

        /// Methods
        private void UpdateInnerBar()
		{
			SetBarX(_value);
		}
		private void SetBarX(float value)
		{
			// The bar's offset is a fraction of its own width: with width 200 and value 0.25 it
			// sits at x 50, and a value of 1.5 is clamped to 1, giving 200.
			float barWidth = _innerBar.GetWidth();

			value = Mathf.Clamp01(value);
			_innerBar.anchoredPosition = new Vector2(Mathf.Lerp(0f, barWidth, value), 0f);
		}

		/// <summary>
		/// Stopping the previous tween first keeps two coroutines from writing localScale in the
		/// same frame.
		/// </summary>
		private void StopScale()
		{
			if(_scaleCoroutine != null)
				StopCoroutine(_scaleCoroutine);
			_scaleCoroutine = null;
		}
		public void Show()
		{
			StopScale();
			_scaleCoroutine = Easing.tweenScale_cr(transform, Vector3.zero, _startScale, 1f, Easing.Type.ElasticOut);
			StartCoroutine(_scaleCoroutine);
		}
		public void Hide()
		{
			StopScale();
			_scaleCoroutine = Easing.tweenScale_cr(transform, _startScale, Vector3.zero, 0.3f, Easing.Type.CubicOut);
			StartCoroutine(_scaleCoroutine);
		}
		public void Pump()
		{
			StopScale();
			// The bar jumps to 85% of its resting scale and springs back elastically over 1.1
			// seconds.
			_scaleCoroutine = Easing.tweenScale_cr(transform, _startScale * 0.85f, _startScale, 1.1f, Easing.Type.ElasticOut);
			StartCoroutine(_scaleCoroutine);
		}
	}
}
