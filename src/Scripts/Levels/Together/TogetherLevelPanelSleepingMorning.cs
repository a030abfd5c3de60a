/*
 * Runs a snooze sequence over a set of frames. A fader covers the panel, then after a one-second
 * delay it clears, one frame is shown, and the alarm appears and beeps on each shake. Each alarm
 * release plays the snooze sound and moves on to the next frame. When the release count reaches
 * the frame count, the alarm stops being interactable and the content node completes a second
 * later. The frames are the direct children of the frames parent, in hierarchy order.
 */
using Levels.Minigames.Texting;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Together {

	public class TogetherLevelPanelSleepingMorning : AbstractTogetherLevelInteractivePanel {

		const float ALARM_DELAY = 1f;

		[Header("Panel")]
		[SerializeField]
		TogetherLevelGameAlarm _alarm;

		[SerializeField]
		CanvasGroup _fader;

		[SerializeField]
		GameObject _framesParent;

		[Header("Audio")]
		[SerializeField]
		FMODUnity.StudioEventEmitter _sfxBeep;

		[SerializeField]
		FMODUnity.StudioEventEmitter _sfxSnooze;

		GameObject[] _frames;

		bool _showing;
		int _interactionCount;
		bool _isPanelComplete;

		//Lifecycle

		protected override void Awake() {
			base.Awake();
			_alarm.OnInteractionEvent += OnInteraction;
			_alarm.OnShakeEvent += OnAlarmShake;

			// Starting fully opaque hides the panel until the first delay ends.
			_fader.alpha = 1f;

			var frames = new List<GameObject>();
			foreach(Transform child in _framesParent.transform) {
				frames.Add(child.gameObject);
			}

			_frames = frames.ToArray();
		}

		protected override void Update() {
			base.Update();

			float lerpSpeed = 10f;
			_fader.alpha = Mathf.Lerp(_fader.alpha, _showing ? 0 : 1, LocalDeltaTime * lerpSpeed);
		}

		//Panel overrides

		protected override void OnPanelStart() {
			base.OnPanelStart();

			StartCoroutine(coroutine_Next());
		}

		//Events

		void OnInteraction() {

			// Releases during the delay or after completion are ignored, so the count advances
			// only while a frame is showing.
			if(!_showing) return;

			if(_isPanelComplete) return;

			_sfxSnooze.Play();

			_interactionCount++;

			if(_interactionCount >= _frames.Length) {
				CompletePanel();
			} else {
				ShowNext();
			}
		}

		void OnAlarmShake() {
			_sfxBeep.Play();
		}

		//Private

		void ShowNext() {
			StartCoroutine(coroutine_Next());
		}

		void CompletePanel() {
			_isPanelComplete = true;
			StartCoroutine(coroutine_Complete());
		}

		void SetFrame(int frame) {
			for(int i = 0; i < _frames.Length; i++) {
				_frames[i].SetActive(false);
			}
			_frames[frame].SetActive(true);
		}

		//Coroutines

		System.Collections.IEnumerator coroutine_Next() {

			_showing = false;

			//Wait
			yield return WaitForSeconds(ALARM_DELAY);

			_showing = true;

			SetFrame(_interactionCount);

			//Show
			_alarm.Show();
		}

		System.Collections.IEnumerator coroutine_Complete() {

			//Alarm disable
			_alarm.CanvasGroup.interactable = false;

			//Fade in
			_showing = true;

			//Wait
			yield return WaitForSeconds(1f);

			//End
			CompleteContentNode();
		}
	}
}
