/*
 * Plays a window scene. When the panel starts, the camera moves along a curve from the start
 * region to the end region over _animationTime while a fader fades in, and then an end button
 * appears. Clicking that button fades the music out and removes the home button and dialogue. The
 * camera is then pushed toward the sting region in step with the stinger sound's timeline. Finally
 * the sting fader is shown, and five seconds later OnPanelCompleteEvent is raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Levels.MoveOn
{
	public class MoveOnLevelPanelWindow : AbstractMoveOnLevelPanel
	{
		[Header("Animation properties")]
		[SerializeField]
		private CameraRegionComponent _startCamera;
		[SerializeField]
		private CameraRegionComponent _endCamera;
		[SerializeField]
		private CameraRegionComponent _stingRegion;
		[SerializeField]
		private SpriteRenderer _stingFader;
		[SerializeField]
		private RangedFloat _animationTime;

		[Header("Object references")]
		[SerializeField]
		private NavButton _endLevelButton;
		[SerializeField]
		private SpriteRenderer _fader;

		[Header("Audio")]
		[SerializeField]
		private FMODUnity.StudioEventEmitter _bgm;
		[SerializeField]
		private FMODUnity.StudioEventEmitter _sfxStinger;

		/// <summary>
		/// Fader alpha as authored. SetFaderAlpha scales its 0 to 1 input by this value, so an
		/// input of 1 restores the authored alpha rather than full opacity.
		/// </summary>
		private float _initialFaderAlpha;

		public System.Action OnPanelCompleteEvent;

		protected override void Start()
		{
			base.Start();
			_initialFaderAlpha = _fader.color.a;
			SetFaderAlpha(0);

			_stingFader.gameObject.SetActive(false);
		}

		internal override void OnTransitionMidpoint()
		{
			base.OnTransitionMidpoint();
			LevelCamera.Instance.Camera.fieldOfView = 60f;
			LevelCamera.Instance.Set(_startCamera.region);
		}

		protected override void OnPanelStart()
		{
			base.OnPanelStart();
			StartCoroutine(coroutine_Animation());
		}

		private void SetFaderAlpha(float alpha)
		{
			_fader.color = _fader.color.ToAlpha(alpha * _initialFaderAlpha);
		}

		private IEnumerator coroutine_Animation()
		{
			var startTime = Time.time + _animationTime.start;
			var endTime = Time.time + _animationTime.end;

			while (Time.time < endTime)
			{
				// t runs from 0 to 1 between the two time offsets. The curve's output is then
				// mapped from the start..end range back to 0..1 for the camera lerp.
				float t = Mathf.InverseLerp(startTime, endTime, Time.time);
				LevelCamera.Instance.Lerp(_startCamera.region, _endCamera.region, Mathf.InverseLerp(_animationTime.start, _animationTime.end, _animationTime.Evaluate(t)));
				SetFaderAlpha(t);
				yield return null;
			}

			// Snaps to the end region because the loop exits before t reaches 1. The click handler
			// is attached only here, after the move has finished.
			LevelCamera.Instance.Set(_endCamera.region);
			_endLevelButton.SetState(NavButtonState.Visible);
			_endLevelButton.OnClickEvent += OnEndButtonClicked;
		}

		private void OnEndButtonClicked()
		{
			_endLevelButton.SetState(NavButtonState.Hidden);
            var audioTransitionTime = 1.0f;
            TweenValue(1f, 0f, audioTransitionTime, (float value) => 
            {
                _bgm.SetParameter("volume", value);
            },
            () => 
            {
                _bgm.Stop();
            });
			DisableUI();
			StartCoroutine(coroutine_End());
		}

		private IEnumerator coroutine_End()
		{
			_sfxStinger.Play();
			var duration = 2072f;
			int currentFrame;
			float t;

			while (true)
			{
				_sfxStinger.EventInstance.getTimelinePosition(out currentFrame);
				// t is the stinger's timeline position divided by duration, so the camera reaches
				// the sting region when the position equals duration. The lerp is applied once
				// more with t at or above 1 before the loop breaks.
				t = currentFrame / duration;

				LevelCamera.Instance.Lerp(_endCamera.region, _stingRegion.region, Easing.Ease(Easing.Type.SineOut, 0, 1, t));

				if (t >= 1f)
				{
					break;
				}

				yield return null;
			}

			_stingFader.gameObject.SetActive(true);
			yield return WaitForSeconds(5.0f);

			if (OnPanelCompleteEvent != null)
			{
				OnPanelCompleteEvent.Invoke();
			}
		}

		private void DisableUI()
		{
			LevelUI.Instance.HideAndDestroyHomeButton();
			DialogueBoxManager.DismissAll();
		}
	}
}
