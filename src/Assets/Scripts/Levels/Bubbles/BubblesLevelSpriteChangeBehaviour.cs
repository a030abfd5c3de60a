/*
 * Swaps one sprite for another when the assigned jigsaw is completed: the second frame is hidden
 * in Awake and replaces the first on completion.
 */
using UnityEngine;

using Puzzles.Jigsaw;

namespace Levels.Bubbles {
	public class BubblesLevelSpriteChangeBehaviour : AbstractMonoBehaviour {
		[SerializeField] private SpriteRenderer _firstFrame;
		[SerializeField] private SpriteRenderer _secondFrame;
		[SerializeField] private JigsawPuzzle _puzzle;

		protected override void Awake() {
			base.Awake();
			_puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
			_secondFrame.enabled = false;
		}

		private void OnPuzzleComplete(AbstractPuzzle puzzle) {
			_firstFrame.enabled = false;
			_secondFrame.enabled = true;
		}
	}
}
