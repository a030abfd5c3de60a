/*
 * Starts the dream puzzle as soon as the panel starts and reveals the next button when the puzzle
 * completes. Clicking the button completes the content node and tweens the end music's "progress"
 * parameter.
 */
using Puzzles.Dream;
using UnityEngine;

namespace Levels.Erosion {
	[RequireComponent( typeof( ContentNode ) )]
	public class ErosionLevelKrishPanel : AbstractMonoBehaviour {
		
		[SerializeField] private DreamPuzzle _puzzle;
		[SerializeField] private NavButton _nextButton;
		[SerializeField] private FMODUnity.StudioEventEmitter _bgmEnd;
		
		private ContentNode _contentNode;

// -------------------------------------------------------------------------------------------------
		protected override void Start () {
			base.Start();
			
			_contentNode = GetComponent<ContentNode>();
			
			_puzzle.StartPuzzle();
			_puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
			
			_nextButton.OnClickEvent += OnNextButtonPressed;
			// The button stays hidden until OnPuzzleComplete, so the node cannot be completed
			// before the puzzle is solved.
			_nextButton.SetStateImmediate( NavButtonState.Hidden );
		}
		
		private void OnNextButtonPressed () {
			_contentNode.CompleteNode();
			
			TweenValue(3f, (float val) => {
				_bgmEnd.SetParameter("progress", val);
			});
		}

		private void OnPuzzleComplete ( AbstractPuzzle puzzle ) {
			_nextButton.SetState( NavButtonState.Visible );
		}
	}
}
