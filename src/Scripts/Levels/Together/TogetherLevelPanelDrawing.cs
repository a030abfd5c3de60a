/*
 * Starts the dream puzzle when the content node starts, shows the next button once the puzzle
 * reports completion, and completes the node when that button is clicked.
 */
using Puzzles.Dream;
using UnityEngine;

namespace Levels.Together {

	public class TogetherLevelPanelDrawing : AbstractTogetherLevelInteractivePanel {

		[SerializeField]
		DreamPuzzle _puzzle;

		[SerializeField]
		NavButton _navButton;

		//Lifecycle

		protected override void Start() {
			base.Start();

			_puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
			_navButton.OnClickEvent += OnNextButtonClick;
		}

		//Events

		void OnNextButtonClick() {
			CompleteContentNode();
		}

		void OnPuzzleComplete(AbstractPuzzle puzzle) {
			_navButton.SetState(NavButtonState.Visible);
		}

		protected override void OnNodeStart() {
			base.OnNodeStart();
			_puzzle.StartPuzzle();
		}
	}
}
