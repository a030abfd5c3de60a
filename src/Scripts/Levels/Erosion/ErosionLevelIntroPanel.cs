/*
 * Shows the intro panel's next button one second after Start and completes the content node when
 * the button is clicked.
 */
using UnityEngine;

namespace Levels.Erosion {
	[RequireComponent( typeof( ContentNode ) )]
	public class ErosionLevelIntroPanel : AbstractMonoBehaviour {
		
		[SerializeField] private NavButton _nextButton;
		
		private ContentNode _contentNode;

// -------------------------------------------------------------------------------------------------
		protected override void Start () {
			base.Start();
			
			_contentNode = GetComponent<ContentNode>();

			_nextButton.OnClickEvent += OnNextButtonPressed;
			// The button is hidden at once and stays hidden until the one-second callback shows
			// it.
			_nextButton.SetStateImmediate( NavButtonState.Hidden );
			
			TimeDelayedCallback( 1f, () => {
				_nextButton.SetState( NavButtonState.Visible );
			});
		}

		private void OnNextButtonPressed () {
			_contentNode.CompleteNode();
		}
	}
}
