/*
 * Runs a level of photo-app puzzles. Expanding a photo moves it to the last sibling slot and
 * disables input on every other photo. Dismissing a photo re-enables input on all photos and
 * checks whether all are solved. When they are, input on every photo is locked. After one second
 * the outro is activated and the camera eases from the start region to the end region over three
 * seconds, then the end-level button is shown.
 */
using System.Collections;
using UnityEngine;
using Puzzles.PhotoApp;

namespace Levels.Map3 {
	public class Map3Level : AbstractLevel
	{
		[Header("Object references")]
		[SerializeField]
		private PhotoAppPuzzle[] _puzzles;
		[SerializeField]
		private GameObject _outro;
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

		protected override void Awake() {
			base.Awake();
			foreach (PhotoAppPuzzle photo in _puzzles) {
				photo.OnPhotoExpandedEvent += OnPhotoExpanded;
				photo.OnPhotoDismissedEvent += OnPhotoDismissed;
			}
		}

		private void OnPhotoExpanded(PhotoAppPuzzle puzzle) {
			// childCount - 1 moves the expanded photo to the last position among its siblings.
			puzzle.transform.SetSiblingIndex(puzzle.transform.parent.childCount-1);

			foreach (PhotoAppPuzzle photo in _puzzles) {
				if (photo != puzzle) {
					photo.InputEnabled = false;
				}
			}
		}

		private void OnPhotoDismissed(PhotoAppPuzzle puzzle) {
			foreach (PhotoAppPuzzle photo in _puzzles) {
				photo.InputEnabled = true;
			}
			// Input is re-enabled before the check, and the check disables it again once every
			// photo is solved.
			CheckForLevelComplete();
		}

		private void CheckForLevelComplete() {
			foreach (PhotoAppPuzzle photo in _puzzles) {
				if (!photo.IsSolved) {
					return;
				}
			}

			StartCoroutine(Coroutine_EndLevelAnimation());

			// Disable input if all puzzles are solved
			foreach (PhotoAppPuzzle photo in _puzzles) {
				photo.InputEnabled = false;
			}
		}

		private IEnumerator Coroutine_EndLevelAnimation() {
			yield return new WaitForSeconds(1f);

			_outro.gameObject.SetActive(true);
			yield return Easing.TweenValue(0f, 1f, 3f, Easing.Type.QuadOut, t => {
				LevelCamera.Instance.Lerp(_cameraStart.region, _cameraEnd.region, t);
			});
			
			_endLevelButton.SetState(NavButtonState.Visible);
		}
	}
}
