/*
 * Runs a vertically scrolling level whose puzzle groups are revealed one at a time. Update watches
 * the strip scroller. Once it scrolls within SCROLL_THRESHOLD of the current group's region,
 * scrolling is locked and the camera tweens to that group. When a group completes, a coroutine
 * waits a second, advances to the next group, activates it and starts its node. It then restores
 * scrolling from the camera's position and shows a scroll arrow at the finished group's region.
 * After every group is solved, the end node starts and the end button, which completes the level,
 * appears.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Levels.Separate {
	public class SeparateLevel : AbstractLevel {

		private const float SCROLL_THRESHOLD = 0.2f;
		private const float NAV_BUTTON_DELAY = 2f;

		[SerializeField]
		private ContentNode _intro;
		[SerializeField]
		private SeparateLevelCompoundPuzzle[] _puzzleGroups;

		[SerializeField]
		private NavButton _endLevelButton;
		[SerializeField]
		private NavButton _introNextButton;

		[SerializeField]
		private ContentNode _endLevelNode;
		[SerializeField]
		private StripScroller _stripScroller;
		[SerializeField]
		private SpriteRenderer _scrollArrow;

		/// <summary>
		/// Index of the group the player must reach next. Once it equals _puzzleGroups.Length, the
		/// scroll check in Update stops.
		/// </summary>
		private int _currentPuzzleIndex;
		/// <summary>
		/// Set when the camera starts panning to the current group and cleared when the next group
		/// becomes current, so the pan triggers only once per group.
		/// </summary>
		private bool _currentPuzzleShowing;

		private Vector3 _scrollArrowOffset;
		private Vector3 _scrollArrowPosition;
		private bool _isArrowShowing;

		private IEnumerator _arrowFadeCoroutine, _arrowMoveCoroutine;

		protected override void Start() {
			base.Start();
			
			LevelCamera.Instance.SetDelayed(_intro.CameraRegion);

			_endLevelButton.OnClickEvent += OnNextLevelButtonPressed;
			_endLevelButton.SetStateImmediate(NavButtonState.Hidden);

			_introNextButton.OnClickEvent += OnIntroNextButtonPressed;
			_introNextButton.SetStateImmediate(NavButtonState.Hidden);

			//Bring in the intro button after delay
			TimeDelayedCallback(1f, () => {
				_introNextButton.SetState(NavButtonState.Visible);
			});

			foreach(SeparateLevelCompoundPuzzle group in _puzzleGroups) {
				group.OnPuzzleCompleteEvent += OnPuzzleComplete;
			}
		}

		protected override void Update() {
			base.Update();

			//If there is still a puzzle to show and the current one isn't showing yet
			if(_currentPuzzleIndex < _puzzleGroups.Length && !_currentPuzzleShowing) {
				// The scroll position is compared with the negated region y, so scrolling grows as
				// the camera moves down. For example, a region at y = -10 triggers once the scroll
				// passes 9.8.
				if(_stripScroller.ScrollPosition > -_puzzleGroups[_currentPuzzleIndex].CameraRegion.Position.y - SCROLL_THRESHOLD) {
					OnFrameScrolled();
				}
			}

			//If the arrow is showing, check if it is out of the camera's top edge
			if(_isArrowShowing) {
				// The arrow hides once it is above the camera's centre.
				if(_scrollArrow.transform.position.y > LevelCamera.Instance.transform.position.y) {
					HideScrollArrow();
				}
			}
		}

		private void OnFrameScrolled() {
			_currentPuzzleShowing = true;

			//Disable scrolling while the camera pans to the puzzle
			_stripScroller.DisableScrolling();

			// Captures the region the camera is in now, as the fixed start of the pan.
			CameraRegion start = new CameraRegion(LevelCamera.Instance.CurrentRegion);

			//Pan the camera to the current puzzle
			Easing.TweenValue(0, 1, 1, Easing.Type.QuadOut, (t) => {
				// Only the camera's local y is tweened; x is left where it is.
				LevelCamera.Instance.transform.SetLocalPosition(y: Mathf.Lerp(start.Center.y, _puzzleGroups[_currentPuzzleIndex].CameraRegion.Center.y, t));
			});
		}
		
		// #### EVENTS ####
		private void OnPuzzleComplete(AbstractPuzzle puzzle) {
			StartCoroutine(coroutine_NextPuzzle(puzzle));
		}

		private void OnIntroNextButtonPressed() {
			_intro.CompleteNode();
		}

		private void OnNextLevelButtonPressed() {
			CompleteLevel();
		}

		// #### ARROW ####
		private void ShowScrollArrow(CameraRegion region) {
			_scrollArrow.enabled = true;
			_scrollArrowPosition = region.Center + _scrollArrowOffset;

			if(_arrowMoveCoroutine != null) {
				StopCoroutine(_arrowMoveCoroutine);
			}
			if(_arrowFadeCoroutine != null) {
				StopCoroutine(_arrowFadeCoroutine);
			}
			_arrowFadeCoroutine = Easing.tweenValue_cr(0, 1, 1.5f, Easing.Type.QuadOut, SetScrollAlpha);
			//Offset start position slightly from end to allow for tween up effect
			_arrowMoveCoroutine = Easing.tweenValue_cr(0, 1, 1.5f, Easing.Type.QuadOut, SetScrollPosition);
			StartCoroutine(_arrowFadeCoroutine);
			StartCoroutine(_arrowMoveCoroutine);

			_isArrowShowing = true;
		}

		private void HideScrollArrow() {
			_scrollArrowPosition += Vector3.down * 0.04f;
			if(_arrowFadeCoroutine != null) {
				StopCoroutine(_arrowFadeCoroutine);
			}
			// The renderer is disabled when the fade-out finishes.
			_arrowFadeCoroutine = Easing.tweenValue_cr(1, 0, 1.5f, Easing.Type.QuadOut, (a) => { SetScrollAlpha(a); }, () => { _scrollArrow.enabled = false; });
			StartCoroutine(_arrowFadeCoroutine);

			_isArrowShowing = false;
		}

		private void SetScrollAlpha(float alpha) {
			_scrollArrow.color = new Color(_scrollArrow.color.r, _scrollArrow.color.g, _scrollArrow.color.b, alpha);
		}

		private void SetScrollPosition(float t) {
			// The arrow starts 0.04 above its target position and settles onto it as t reaches 1.
			_scrollArrow.transform.position = Vector3.Lerp(_scrollArrowPosition + (Vector3.up * 0.04f), _scrollArrowPosition, t);
		}

		private IEnumerator coroutine_NextPuzzle(AbstractPuzzle completedPuzzle) {
			yield return new WaitForSeconds(1f);

			_currentPuzzleIndex++;
			_currentPuzzleShowing = false;

			if(_currentPuzzleIndex < _puzzleGroups.Length) {
				_puzzleGroups[_currentPuzzleIndex].gameObject.SetActive(true);
				_puzzleGroups[_currentPuzzleIndex].ContentNode.StartNode();
			}

			_stripScroller.EnableScrolling();
			// Syncs the scroller to the camera so that re-enabled scrolling starts from where the
			// pan left the camera.
			_stripScroller.ScrollPosition = -LevelCamera.Instance.transform.position.y;
			ShowScrollArrow(completedPuzzle.CameraRegion);
			
			//if any puzzles are not solved, then don't completed the level
			foreach(AbstractPuzzle puzzle in _puzzleGroups) {
				if(!puzzle.IsSolved) {
					yield break;
				}
			}

			_endLevelNode.StartNode();
			_endLevelButton.SetState(NavButtonState.Visible);
		}
	}
}
