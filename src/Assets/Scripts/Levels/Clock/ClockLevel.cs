/*
 * Runs the clock level. It links the scene animation and the clock control to a TimelinePuzzle and
 * feeds the music a progress parameter. It shows a hint if the clock is not turned, and it
 * completes the level when the puzzle completes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Puzzles;
using Puzzles.Timeline;

namespace Levels.Clock {
	public class ClockLevel : AbstractLevel {
		private const string EVENT_PROPERTY_NAME = "Dial";

		[Header("UI")]
		[SerializeField] private ClockLevelTimelineController _clock;
		[SerializeField] private NavButton _endButton;

		[Header("Timeline Puzzle")]
		[SerializeField] private TimelinePuzzle _scenePuzzle;

		[Header("Audio")]
		[SerializeField] private FMODUnity.StudioEventEmitter _backgroundMusic;

		[SerializeField] private float _sceneRotations = 120f;

		private LevelUITip _hint;
		private ClockLevelSceneAnimation _sceneAnimation;

		protected override void Awake() {
			base.Awake();

			// This coroutine defers StartPuzzle by one frame, so FindObjectOfType runs after the
			// first Update.
			StartCoroutine(loadTimelineScene_cr());
			StartCoroutine(hint_cr());
		}

		protected override void Start() {
			base.Start();

			_endButton.SetStateImmediate(NavButtonState.Hidden);
			_endButton.OnClickEvent += OnEndButtonPressed;
		}

		private void OnEndButtonPressed() {
		}

		protected override void Update() {
			base.Update();

			if(_sceneAnimation == null) {
				return;
			}

			// Runs each frame once StartPuzzle has found the scene animation.
			_backgroundMusic.SetParameter(EVENT_PROPERTY_NAME, _sceneAnimation.MusicProgress);
		}

		private void StartPuzzle() {
			_sceneAnimation = FindObjectOfType<ClockLevelSceneAnimation>();
			_sceneAnimation.Init(_scenePuzzle);
			_clock.SetPuzzleTarget(_scenePuzzle, _sceneRotations);

			_scenePuzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
		}

		private void OnPuzzleComplete(AbstractPuzzle puzzle) {
			_endButton.SetState(NavButtonState.Visible);
			CompleteLevel();
		}

		private IEnumerator loadTimelineScene_cr() {
			yield return null;
			StartPuzzle();
		}

		/// <summary>
		/// After 10 seconds, shows a Turn Clock tip if TotalProgress is still under 360, then waits
		/// until it reaches 360 and hides the tip. _hint stays null when that progress was already
		/// reached.
		/// </summary>
		private IEnumerator hint_cr() {
			yield return WaitForSeconds(10f);

			if(_clock.TotalProgress < 360f) {
				_hint = LevelUI.Instance.TipManager.CreateTip("Turn Clock", TextAnchor.LowerCenter);
			}

			while(_clock.TotalProgress < 360f) {
				yield return null;
			}

			if(_hint != null) {
				_hint.Hide();
			}
		}
	}
}
