/*
 * A puzzle made of several child puzzles that counts as solved only after all of them report
 * completion. When the last child completes, it can tween every jigsaw piece to its solution
 * offset. Then, after one second, it either shows a next button and shrinks its camera region, or
 * marks itself solved at once if no button is assigned. With a button, solving waits for the
 * press. Several loops cast each child to JigsawPuzzle, so those loops need the array to hold
 * jigsaw puzzles.
 */
using Random = UnityEngine.Random;

namespace Levels.Separate {
	using Puzzles.Jigsaw;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class SeparateLevelCompoundPuzzle : AbstractPuzzle {

		#region Fields
		[SerializeField]
		private AbstractPuzzle[] _puzzles;

		[SerializeField]
		private NavButton _nextButton;

		[SerializeField]
		private bool _centerPiecesOnComplete;

		private bool _isComplete = false;

		private float _initialCameraRegionHeight;
		private float _initialCameraRegionOffset;
		#endregion

		#region Methods
		protected override void Start() {
			base.Start();
			
			foreach(AbstractPuzzle puzzle in _puzzles) {
				puzzle.OnPuzzleCompleteEvent += CheckPuzzles;
			}

			if(_nextButton != null) {
				_nextButton.SetStateImmediate(NavButtonState.Hidden);
				_nextButton.OnClickEvent += OnNextButtonPressed;
			}

			// Captured once, so later resizes scale from the original height and do not compound.
			_initialCameraRegionHeight = CameraRegion.Size.y;
			_initialCameraRegionOffset = CameraRegion.Offset.y;
		}

		protected override void Update() {
			base.Update();

			if(ContentNode.CurrentState != ContentNode.State.Started) {
				return;
			}

			if(_isComplete) {
				return;
			}

			// While the group's node is started and not yet complete, pressing S solves every
			// piece immediately.
			if(Input.GetKeyDown(KeyCode.S)) {
				foreach(JigsawPuzzle puzzle in _puzzles) {
					foreach(JigsawPuzzlePiece piece in puzzle.Pieces) {
						piece.SolveImmediately();
					}
				}
			}
		}

		public void EnableInput() {
			foreach(JigsawPuzzle puzzle in _puzzles) {
				puzzle.draggingEnabled = true;
			}
		}

		public void DisableInput() {
			foreach(JigsawPuzzle puzzle in _puzzles) {
				puzzle.draggingEnabled = false;
			}
		}

		/// <summary>
		/// Every child completion re-checks all children. Once the group is complete, later calls
		/// return early, so the completion steps run only once.
		/// </summary>
		private void CheckPuzzles(AbstractPuzzle completedPuzzle) {
			if(_isComplete) {
				return;
			}
			foreach(AbstractPuzzle puzzle in _puzzles) {
				if(!puzzle.IsSolved) {
					return;
				}
			}
			OnPuzzleGroupComplete();
			_isComplete = true;
		}

		private void OnNextButtonPressed() {
			_isSolved = true;
		}

		private void OnPuzzleGroupComplete() {
			//If centering the pieces after complete, tween them to solution positions
			if(_centerPiecesOnComplete) {
				foreach(JigsawPuzzle puzzle in _puzzles) {
					CenterPieces(puzzle);
				}
			}
			StartCoroutine(coroutine_ShowNextButton());
		}

		private void CenterPieces(JigsawPuzzle puzzle) {
			// Takes the JigsawPuzzlePiece from each direct child transform. Children without one
			// give null and are skipped.
			IEnumerable<JigsawPuzzlePiece> pieces = puzzle.transform.Cast<Transform>().Select(p =>p.GetComponent<JigsawPuzzlePiece>());

			foreach(JigsawPuzzlePiece piece in pieces) {
				if(piece == null) {
					continue;
				}
				// Position tweens over 2 s while rotation returns to zero in 0.1 s. The piece
				// component is disabled at once, while those tweens are still running.
				piece.transform.TweenLocalPosition(piece.transform.localPosition, piece.SolutionOffset, 2f, Easing.Type.QuadOut);
				piece.transform.TweenLocalEulerAngles(piece.transform.localRotation.eulerAngles, new Vector3(0, 0, 0), 0.1f, Easing.Type.QuadOut);
				piece.enabled = false;
			}
		}

		/// <summary>
		/// height is a fraction of the original height. The offset shifts by half the height
		/// removed: with original height 10, offset 0 and a fraction of 0.7, the region becomes
		/// height 7 with offset 1.5.
		/// </summary>
		private void SetCameraRegion(float height) {
			float targetHeight = _initialCameraRegionHeight * height;
			_cameraRegion.region.Size = new Vector2(_cameraRegion.region.Size.x, targetHeight);
			_cameraRegion.region.Offset = new Vector2(_cameraRegion.region.Offset.x, _initialCameraRegionOffset + (_initialCameraRegionHeight - targetHeight) / 2);
			_cameraRegion.region.Recalculate();
		}

		private void ResizeCameraRegion() {
			// Shrinks the region from full height to 70% over 2 s.
			Easing.TweenValue(1, 0.7f, 2f, Easing.Type.QuadOut, SetCameraRegion);
		}

		/* This method is useful for panels with multiple sets of complete pieces */
		private System.Collections.IEnumerator coroutine_ShowNextButton() {
			yield return new WaitForSeconds(1f);
			if(_nextButton != null) {
				_nextButton.SetState(NavButtonState.Visible);
				ResizeCameraRegion();
			} else {
				_isSolved = true;
			}
		}
		#endregion
	}
}
