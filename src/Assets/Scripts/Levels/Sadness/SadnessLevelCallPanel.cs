/*
 * Plays a one-shot phone-call sequence on a UI panel. Pressing the call button fades out the
 * button container, crossfades the dialling image into the calling image, and slides three rect
 * transforms sideways. After that the mouth object appears, then the nav button. Start hides the
 * nav button and deactivates the mouth so the sequence is what reveals them. A flag keeps a second
 * press from starting the coroutine again.
 */
using Renmelor.UIToolkit;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


namespace Levels.Sadness {
	public class SadnessLevelCallPanel : AbstractMonoBehaviour {

		/// <summary>
		/// Horizontal distances in local units for the call slide: the character moves right while
		/// both containers move left, all over the same 2.5 s.
		/// </summary>
		private const float FLORENCE_MOVE_DISTANCE = 145;
		private const float FLORENCE_CONTAINER_MOVE_DISTANCE = 450;
		private const float MUM_CONTAINER_MOVE_DISTANCE = 982;

		[SerializeField]
		private UISimpleButton _callButton;
		[SerializeField]
		private NavButton _navButton;
		[SerializeField]
		private Image _florenceDialling;
		[SerializeField]
		private Image _florenceCalling;
		[SerializeField]
		private GameObject _florenceMouth;
		[SerializeField]
		private RectTransform _florence;
		[SerializeField]
		private RectTransform _florenceContainer;
		[SerializeField]
		private RectTransform _mumContainer;
		[SerializeField]
		private CanvasGroup _buttonContainer;

		/// <summary>
		/// Set on the first press and never cleared, so the animation can only run once.
		/// </summary>
		private bool _callButtonPressed = false;

		protected override void Start() {
			base.Start();

			_callButton.OnClickEvent += OnCallButtonPressed;

			_navButton.SetStateImmediate(NavButtonState.Hidden);

			_florenceMouth.SetActive(false);
		}

		private void SetButtonContainerAlpha(float alpha) {
			_buttonContainer.alpha = alpha;
		}

		/// <summary>
		/// t runs from 0 to 1: the calling image fades in with QuadOut while the dialling image
		/// fades out with QuadIn.
		/// </summary>
		private void SetFlorenceFrameCrossfade(float t) {
			_florenceCalling.color = _florenceCalling.color.ToAlpha(Easing.Ease(Easing.Type.QuadOut, 0, 1, t));
			_florenceDialling.color = _florenceDialling.color.ToAlpha(Easing.Ease(Easing.Type.QuadIn, 1, 0, t));
		}

		private void OnCallButtonPressed() {
			if(_callButtonPressed) {
				return;
			}
			_callButtonPressed = true;
			StartCoroutine(coroutine_CallAnimation());
		}

		/// <summary>
		/// Each wait matches the length of the tweens started before it (0.5 s fade, then 2.5 s
		/// slides), so the steps play one after another even though the tweens run on their own.
		/// </summary>
		private IEnumerator coroutine_CallAnimation() {
			_callButton.IsInteractive = false;
			Easing.TweenValue(1, 0, 0.5f, Easing.Type.Linear, SetButtonContainerAlpha);
			yield return new WaitForSeconds(0.5f);
			
			// Enabled before the crossfade so the calling image can show as its alpha rises.
			_florenceCalling.enabled = true;
			Easing.TweenValue(0, 1, 0.5f, Easing.Type.Linear, SetFlorenceFrameCrossfade);
			
			_florence.TweenLocalPosition(_florence.localPosition, _florence.localPosition + Vector3.right * FLORENCE_MOVE_DISTANCE, 2.5f, Easing.Type.QuadInOut);
			_florenceContainer.TweenLocalPosition(_florenceContainer.localPosition, _florenceContainer.localPosition + Vector3.left * FLORENCE_CONTAINER_MOVE_DISTANCE, 2.5f, Easing.Type.QuadInOut);
			_mumContainer.TweenLocalPosition(_mumContainer.localPosition, _mumContainer.localPosition + Vector3.left * MUM_CONTAINER_MOVE_DISTANCE, 2.5f, Easing.Type.QuadInOut);

			yield return new WaitForSeconds(2.5f);

			_florenceMouth.SetActive(true);

			yield return new WaitForSeconds(1);
			// The nav button appears one second after the mouth.
			_navButton.SetState(NavButtonState.Visible);
		}
	}
}
