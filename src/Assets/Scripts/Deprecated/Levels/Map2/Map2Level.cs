/*
 * Runs a level of photo puzzles. Expanding a photo moves it to the last sibling slot and disables
 * input on every other photo. It also schedules a shake hint for three seconds later unless a
 * shake has already happened, and a shake hides that hint. Dismissing a photo re-enables input on
 * all photos and checks whether every photo is solved. Once all are solved, input is locked, the
 * fake dates pop in one at a time, the outro fades in while the camera moves from the start region
 * to the end region, and the end button then completes the level.
 */
using System.Collections;
using UnityEngine;
using Puzzles.Photo;

namespace Levels.Map2 {

	public class Map2Level : AbstractLevel
	{
		[Header("Object references")]
		[SerializeField]
		private PhotoPuzzle[] _puzzles;
		[SerializeField]
		private RectTransform[] _fakeDates;
		[SerializeField]
		private SpriteRenderer _outro;
		[SerializeField]
		private NavButton _startButton;
		[SerializeField]
		private NavButton _endLevelButton;
		[SerializeField]
		private CameraRegionComponent _cameraIntro;
		[SerializeField]
		private CameraRegionComponent _cameraStart;
		[SerializeField]
		private CameraRegionComponent _cameraEnd;
		[SerializeField]
		private ContentSequence _contentSequence;
		[SerializeField]
		private Map2LevelShakeHint _shakeHint;

		private bool _hasShaken;
		
		protected override void Awake() {
			base.Awake();
			foreach (PhotoPuzzle photo in _puzzles) {
				photo.OnPhotoExpandedEvent += OnPhotoExpanded;
				photo.OnPhotoDismissedEvent += OnPhotoDismissed;
				photo.OnPhotoShakeEvent += OnPhotoShake;
			}
		}

		protected override void Start() {
			base.Start();
			// The intro camera region is set through SetDelayed.
			LevelCamera.Instance.SetDelayed(_cameraIntro.region);

			_endLevelButton.OnClickEvent += OnEndLevelButtonPressed;
			_endLevelButton.SetStateImmediate(NavButtonState.Hidden);

			// The start button advances the content sequence directly and appears after one
			// second.
			_startButton.OnClickEvent += _contentSequence.Next; 
			_startButton.SetStateImmediate(NavButtonState.Hidden);
			StartCoroutine(Coroutine_FadeInNextButton());

			_outro.gameObject.SetActive(false);

			HideFakeDates();
		}

		private void HideFakeDates() {
			foreach (RectTransform date in _fakeDates) {
				date.gameObject.SetActive(false);
			}
		}

		private void OnEndLevelButtonPressed() {
			CompleteLevel();
		}

		private void OnPhotoShake(PhotoPuzzle puzzle) {
			_hasShaken = true;
			_shakeHint.Hide();
		}

		private void OnPhotoExpanded(PhotoPuzzle puzzle) {
			// childCount - 1 is the last index among the photo's siblings.
			puzzle.transform.SetSiblingIndex(puzzle.transform.parent.childCount-1);

			foreach (PhotoPuzzle photo in _puzzles) {
				if (photo != puzzle) {
					photo.InputEnabled = false;
				}
			}

			if (!_hasShaken) {
				// The hint can fire on each expand until a shake happens, and ShowHint checks the
				// flag again when the delay runs out.
				TimeDelayedCallback(3f, ShowHint);
			}
		}

		private void ShowHint() {
			if (!_hasShaken) {
				_shakeHint.Show();
			}
		}

		private void OnPhotoDismissed(PhotoPuzzle puzzle) {
			foreach (PhotoPuzzle photo in _puzzles) {
				photo.InputEnabled = true;
			}
			// Input is re-enabled before the check. If every photo is solved, the check disables
			// input again.
			CheckForLevelComplete();
		}

		private void CheckForLevelComplete() {
			foreach (PhotoPuzzle photo in _puzzles) {
				if (!photo.IsSolved) {
					return;
				}
			}

			// The end animation starts only when no photo remains unsolved.
			StartCoroutine(Coroutine_EndLevelAnimation());

			// Disable input if all puzzles are solved
			foreach (PhotoPuzzle photo in _puzzles) {
				photo.InputEnabled = false;
			}
		}

		private void SetOutroAlpha(float alpha) {
			_outro.color = _outro.color.ToAlpha(alpha);
		}

		private IEnumerator Coroutine_EndLevelAnimation() {
			yield return new WaitForSeconds(1f);
			// The next one-second pause begins only after the last date has started popping in.
			yield return StartCoroutine(coroutine_AnimateFakeDates());
			yield return new WaitForSeconds(1f);

			_outro.gameObject.SetActive(true);
			// This tween is not yielded, so the half-second outro fade runs alongside the
			// 3.5-second camera move.
			Easing.TweenValue(0, 1f, 0.5f, Easing.Type.Linear, SetOutroAlpha);
			yield return Easing.TweenValue(0f, 1f, 3.5f, Easing.Type.SineInOut, t => {
				LevelCamera.Instance.Lerp(_cameraStart.region, _cameraEnd.region, t);
			});
			
			_endLevelButton.SetState(NavButtonState.Visible);
		}

		private IEnumerator Coroutine_FadeInNextButton() {
			yield return new WaitForSeconds(1f);
			_startButton.SetState(NavButtonState.Visible);
		}

		private IEnumerator coroutine_AnimateFakeDates() {
			// Needs at least one fake date. Moving its parent to the last sibling slot places the
			// dates after the photos.
			RectTransform firstDate = _fakeDates[0];
			firstDate.parent.SetSiblingIndex(firstDate.parent.parent.childCount-1);
			foreach (RectTransform date in _fakeDates) {
				date.gameObject.SetActive(true);
				// Each date grows from zero to its authored scale in 0.35 seconds, and the next
				// one starts 0.2 seconds later.
				Easing.TweenScale(date, Vector3.zero, date.localScale, 0.35f, Easing.Type.QuadOut);
				yield return new WaitForSeconds(0.2f);
			}
		}
	}
}
