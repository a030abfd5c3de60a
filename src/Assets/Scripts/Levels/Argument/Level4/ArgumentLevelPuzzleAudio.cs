/*
 * Plays FMOD sound events for jigsaw activity, with one emitter per kind of event. Puzzles listed
 * in the inspector are hooked up in Awake, and puzzles created at runtime must be passed to
 * SubscribePuzzle or SubscribeAIPuzzle, as ArgumentLevelPanelPhaseTwo does for each clone. Player
 * and AI puzzles share the same emitters. Each handler checks its emitter for null, so an
 * unassigned slot stays silent.
 */
using FMODUnity;
using UnityEngine;

using Puzzles.AIJigsaw;
using Puzzles.Jigsaw;

namespace Levels.Argument {
	public class ArgumentLevelPuzzleAudio : AbstractMonoBehaviour {
		[SerializeField] private StudioEventEmitter _pickUp;
		[SerializeField] private StudioEventEmitter _putDown;
		[SerializeField] private StudioEventEmitter _merge;
		[SerializeField] private StudioEventEmitter _complete;

		[SerializeField] private JigsawPuzzle[] _puzzles;
		[SerializeField] private AIJigsawPuzzle[] _aiPuzzles;

		protected override void Awake() {
			base.Awake();

			foreach (JigsawPuzzle puzzle in _puzzles) {
				puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;

				// Only pieces already in Pieces at this point are hooked. Solving and merging both
				// play the _merge emitter.
				foreach (JigsawPuzzlePiece piece in puzzle.Pieces) {
					piece.OnPieceSolve += OnSolve;
					piece.OnPiecePickUp += OnPickUp;
					piece.OnPiecePutDown += OnPutDown;
					piece.OnPieceMerge += OnMerge;
				}
			}

			foreach (AIJigsawPuzzle aiPuzzle in _aiPuzzles) {
				aiPuzzle.OnPuzzleCompleteEvent += OnAIPuzzleComplete;

				foreach (AIJigsawPuzzlePiece piece in aiPuzzle.Pieces) {
					piece.OnPieceSolve += OnAISolve;
					piece.OnPiecePickUp += OnAIPickUp;
					piece.OnPiecePutDown += OnAIPutDown;
				}
			}
		}

		/// <summary>
		/// Subscribing the same puzzle twice adds every handler twice, so each sound would then
		/// play twice per event.
		/// </summary>
		public void SubscribePuzzle(JigsawPuzzle puzzle) {
			puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;

			foreach (JigsawPuzzlePiece piece in puzzle.Pieces) {
				piece.OnPieceSolve += OnSolve;
				piece.OnPiecePickUp += OnPickUp;
				piece.OnPiecePutDown += OnPutDown;
				piece.OnPieceMerge += OnMerge;
			}
		}

		public void SubscribeAIPuzzle(AIJigsawPuzzle puzzle) {
			puzzle.OnPuzzleCompleteEvent += OnAIPuzzleComplete;

			// AI pieces get no merge handler, and their solves play _merge.
			foreach (AIJigsawPuzzlePiece piece in puzzle.Pieces) {
				piece.OnPieceSolve += OnAISolve;
				piece.OnPiecePickUp += OnAIPickUp;
				piece.OnPiecePutDown += OnAIPutDown;
			}
		}

		private void OnPuzzleComplete(AbstractPuzzle puzzle) {
			if (_complete != null)
				_complete.Play();
		}

		private void OnAIPuzzleComplete(AIJigsawPuzzle puzzle) {
			if (_complete != null)
				_complete.Play();
		}

		private void OnPickUp(JigsawPuzzlePiece piece) {
			if (_pickUp != null)
				_pickUp.Play();
		}

		private void OnPutDown(JigsawPuzzlePiece piece) {
			if (_putDown != null)
				_putDown.Play();
		}

		private void OnMerge(JigsawPuzzlePiece parent, JigsawPuzzlePiece child) {
			if (_merge != null)
				_merge.Play();
		}

		private void OnSolve(JigsawPuzzlePiece piece) {
			if (_merge != null)
				_merge.Play();
		}

		private void OnAIPickUp(AIJigsawPuzzlePiece piece) {
			if (_pickUp != null)
				_pickUp.Play();
		}

		private void OnAIPutDown(AIJigsawPuzzlePiece piece) {
			if (_putDown != null)
				_putDown.Play();
		}

		private void OnAISolve(AIJigsawPuzzlePiece piece) {
			if (_merge != null)
				_merge.Play();
		}
	}
}
