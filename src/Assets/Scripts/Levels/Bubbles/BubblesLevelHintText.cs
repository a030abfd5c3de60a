/*
 * Fades the Text in this object's children. The text is hidden at Start, fades in _showDelay
 * seconds after the parent frame group scrolls, and fades out each time one of the group's puzzles
 * completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Bubbles {
	public class BubblesLevelHintText : AbstractMonoBehaviour {
		[SerializeField] private float _showDelay = 1f;
		[SerializeField] private float _fadeTime = 1f;

		private Text _text;
		private BubblesLevelFrameGroup _frameGroup;

		protected override void Awake() {
			base.Awake();
			_text = GetComponentInChildren<Text>();
			_frameGroup = GetComponentInParent<BubblesLevelFrameGroup>();
			_frameGroup.OnFramePuzzleComplete += Hide;
			_frameGroup.OnFrameScrolled += Show;
		}

		protected override void Start() {
			base.Start();
			SetTextColor(0f);
		}

		private void Show() {
			StartCoroutine(Coroutine_ShowText());
		}

		private void Hide() {
			StartCoroutine(Coroutine_HideText());
		}

		private IEnumerator Coroutine_HideText() {
			// The fade always starts from full alpha, whatever the current value is.
			yield return Easing.TweenValue(1f, 0f, _fadeTime, Easing.Type.Linear, SetTextColor);
		}

		private IEnumerator Coroutine_ShowText() {
			yield return new WaitForSeconds(_showDelay);
			yield return Easing.TweenValue(0f, 1f, _fadeTime, Easing.Type.Linear, SetTextColor);
		}

		/// <summary>
		/// Only alpha changes; the text keeps its RGB.
		/// </summary>
		private void SetTextColor(float alpha) {
			_text.color = new Color(_text.color.r, _text.color.g, _text.color.b, alpha);
		}
	}
}
