/*
 * Combines several jigsaw puzzles into one group. The group finishes only after every sub-puzzle
 * reports solved and then the player lines the two halves up, or ten seconds pass. Start
 * subscribes to each sub-puzzle's completion and collects every piece into a hover list. The list
 * order sets each piece's HoverIndex, and the most recently touched piece goes last with the
 * highest index. CheckPuzzles records the completion time and one piece per puzzle. Update uses
 * those pieces to test alignment each frame until the group completes and the camera region is
 * tweened down to 70% of its height.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Puzzles.Jigsaw;

namespace Levels.Fight
{
	public class FightLevelCompoundPuzzle : AbstractPuzzle
	{
		private const float SOLVE_DISTANCE = 0.1f;
		private const float SOLVE_TIMEOUT = 10f;

		[SerializeField] AbstractPuzzle[] _puzzles;

		bool _isComplete;


		float 							_initialCameraRegionHeight;
		float 							_initialCameraRegionOffset;

		JigsawPuzzlePiece[] _finalPieces;
		float 							_timeCompleted;

		List<JigsawPuzzlePiece> 		_hoverList;

		protected override void Start()
		{
			base.Start();


			_hoverList = new List<JigsawPuzzlePiece>();

			// Listen for completes
			foreach (var puzzle in _puzzles)
			{
				// Every sub-puzzle's completion calls CheckPuzzles, which does nothing until all
				// of them are solved.
				puzzle.OnPuzzleCompleteEvent += CheckPuzzles;

				// Get hover for all pieces
				foreach (var p in puzzle.GetComponentsInChildren<JigsawPuzzlePiece>())
				{
					p.OnInteractionEvent += OnPieceInteraction;
					_hoverList.Add(p);
				}
			}

			CalculatePieceHover();

			// The starting height and offset are stored so that SetCameraRegion scales from the
			// original region rather than from an already resized one.
			_initialCameraRegionHeight = this.CameraRegion.Size.y;
			_initialCameraRegionOffset = this.CameraRegion.Offset.y;
		}

		protected override void Update()
		{
			base.Update();

			// Pressing S while the node is running and before completion solves every piece at
			// once. Each entry of _puzzles is cast to JigsawPuzzle here, as in EnableInput and
			// DisableInput.
			if (this.ContentNode.CurrentState == global::ContentNode.State.Started && !_isComplete && Input.GetKeyDown(KeyCode.S))
			{
				foreach (JigsawPuzzle puzzle in _puzzles)
				{
					foreach (var piece in puzzle.Pieces)
					{
						piece.SolveImmediately();
					}
				}
			}

			if (_isComplete && !_isSolved)
			{
				// Completion waits until the player lets go with the halves aligned, or until the
				// timeout: a group completed at t = 40 s finishes by t = 50 s regardless.
				if ((!TouchInputManager.Instance.IsTouching && IsTryingToMergePuzzleSides()) || Time.time > _timeCompleted + SOLVE_TIMEOUT)
					OnPuzzleGroupComplete();
			}
		}

		public void EnableInput()
		{
			// LETS BE TRICKY
			foreach (JigsawPuzzle p in _puzzles)
			{
				p.draggingEnabled = true;
			}
		}

		public void DisableInput()
		{
			foreach (JigsawPuzzle p in _puzzles)
			{
				p.draggingEnabled = false;
			}
		}

		private void CheckPuzzles(AbstractPuzzle completedPuzzle)
		{
			if (_isComplete)
				return;

			foreach(var p in _puzzles)
			{
				if (!p.IsSolved)
					return;
			}

			_finalPieces = new JigsawPuzzlePiece[_puzzles.Length];
			for (int i = 0; i < _puzzles.Length; i++)
			{
				// The first piece found under each puzzle becomes that puzzle's reference piece
				// for the alignment test.
				_finalPieces[i] = _puzzles[i].GetComponentInChildren<JigsawPuzzlePiece>();
			}
			
			_isComplete = true;
			_timeCompleted = Time.time;
		}

		private void OnPuzzleGroupComplete()
		{
			// Zoom the camera in on the result
			ResizeCameraRegion();

			_isSolved = true;
		}

		private void OnPieceInteraction(JigsawPuzzlePiece piece)
		{
			UpdateHoverOrder(piece);
			CalculatePieceHover();
		}

		public void MovePieceToHoverOrderTop(JigsawPuzzlePiece piece)
		{
			UpdateHoverOrder(piece);
			CalculatePieceHover();
		}

		/// <summary>
		/// Touching A in the list [A, B, C] gives [B, C, A], and CalculatePieceHover then assigns B
		/// 1, C 2 and A 3.
		/// </summary>
		private void UpdateHoverOrder(JigsawPuzzlePiece piece)
		{
			// Remove current piece from list and move it to the top
			if (_hoverList.Contains(piece))
				_hoverList.Remove(piece);

			// Move to top of list as it has been interacted with
			_hoverList.Add(piece);
		}

		private void CalculatePieceHover()
		{
			// Loop through the list and assign hover indices
			for (int i = 0; i < _hoverList.Count; i++)
			{
				// Indices start at 1, not 0.
				_hoverList[i].HoverIndex = i + 1;
			}
		}

		private void CenterPieces(JigsawPuzzle puzzle)
		{
			var children = puzzle.transform.Cast<Transform>().Select(p => p.GetComponent<JigsawPuzzlePiece>());
			foreach (var piece in children)
			{
				if (piece == null)
					continue;

				piece.transform.TweenLocalPosition(piece.transform.localPosition, piece.SolutionOffset, 2f, Easing.Type.QuadOut);

				// SIMPLY TWEEN OUT THE ROTATION 
				piece.transform.TweenLocalEulerAngles(piece.transform.localRotation.eulerAngles, new Vector3(0f, 0f, 0f), SOLVE_DISTANCE, Easing.Type.QuadOut);

				piece.enabled = false;
			}
		}

		private void SetCameraRegion(float height)
		{
			float newHeight = _initialCameraRegionHeight * height;
			_cameraRegion.region.Size = new Vector2(_cameraRegion.region.Size.x, newHeight);
			// The offset moves by (1 − newHeight) / 2. With a starting height of 2 and a height
			// factor of 0.7, newHeight is 1.4 and the offset shifts by −0.2.
			_cameraRegion.region.Offset = new Vector2(_cameraRegion.region.Offset.x, _initialCameraRegionOffset + (1f - newHeight) / 2f);
			
			_cameraRegion.region.Recalculate();
		}

		private void ResizeCameraRegion()
		{
			// Each value of the 1-to-0.7 tween, which runs over 2.5 seconds, is passed to
			// SetCameraRegion as a height factor.
			Easing.TweenValue(1f, 0.7f, 2.5f, Easing.Type.QuadOut, SetCameraRegion);

		}

		private bool IsTryingToMergePuzzleSides()
		{
			// Needs a final piece from at least two puzzles, and only the first two are compared.
			if (_finalPieces == null || _finalPieces.Length < 2)
				return false;

			Vector3 puzzleOffsetOne = _puzzles[1].transform.localPosition - _puzzles[0].transform.localPosition;
			Vector3 pieceOneDiff = _finalPieces[0].LocalSolutionPosition - _puzzles[0].transform.localPosition;
			Vector3 pieceTwoDiff = _finalPieces[1].LocalSolutionPosition - _puzzles[1].transform.localPosition;

			// True when two positions lie within 0.1 of each other. The first is piece one's
			// solution position, measured from puzzle zero and shifted by the offset between the
			// two puzzles. The second is piece two's solution position, measured from puzzle one.
			return (Vector3.Distance((pieceOneDiff + puzzleOffsetOne), pieceTwoDiff) < SOLVE_DISTANCE);
		}
	}
}
