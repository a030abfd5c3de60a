/*
 * Runs the box panel of the end level in two stages. The shelf stage finishes once the bottom
 * shelf holds at least one item and every item is shelved. Completing the panel then unlocks the
 * box flaps and their hints. When the box puzzle reports completion, the navigation button is
 * shown a second later.
 */
using System.Collections;
using System.Collections.Generic;
using Levels.Minigames.Shelf;
using Levels.Moving;
using UnityEngine;

namespace Levels.End {
	public class EndLevelPanelBox : AbstractMovingLevelItemPanel {
		
		[Header( "Shelf minigame" )]
		[SerializeField] private ShelfMinigame _shelfTop;
		[SerializeField] private ShelfMinigame _shelfBottom;
		[SerializeField] private ShelfMinigameItem _polaroid;
		
		[Header( "Box Minigame" )]
		[SerializeField] private Puzzles.Box.BoxPuzzle _boxPuzzle;
		[SerializeField] private Puzzles.Box.BoxPuzzleFlap _flapLeft;
		[SerializeField] private Puzzles.Box.BoxPuzzleFlap _flapRight;
		
		[Space( 10f )]
		[SerializeField] private TouchHint _hintLeft;
		[SerializeField] private TouchHint _hintRight;

		[Header( "Navigation" )]
		[SerializeField] private NavButton _navButton;

		
		public ContentNode ContentNode => _contentNode;
		
// -------------------------------------------------------------------------------------------------
		protected override void Start () {
			base.Start();
			
			// The flaps are locked from Start so the box cannot be opened during the shelf stage;
			// OnPanelComplete unlocks them.
			_flapLeft.DisableInput();
			_flapRight.DisableInput();
			
			_boxPuzzle.OnPuzzleCompleteEvent += OnBoxPuzzleComplete;
		}

		protected override void CheckComplete () {
			base.CheckComplete();

			// Both conditions must hold: the bottom shelf holds at least one item, and every item
			// is shelved.
			if ( _shelfBottom.ItemCount > 0 && AllItemsAreShelved ) {
				CompletePanel();
			}
		}

		protected override void OnPanelComplete () {
			base.OnPanelComplete();
			
			Debug.LogWarning( "Panel complete!" );


			SpriteRenderer polaroidSprite = _polaroid.GetComponentInChildren<SpriteRenderer>();
			// Raising the polaroid to sorting order 125 keeps it drawn over sprites with lower
			// orders after the shelf stage ends.
			polaroidSprite.sortingOrder = 125;

			_shelfBottom.gameObject.SetActive( false );
			
			// Enable box flap input
			_flapLeft.EnableInput();
			_flapRight.EnableInput();
			
			_boxPuzzle.SetupHints( _hintLeft, _hintRight );
		}

		private void OnBoxPuzzleComplete ( AbstractPuzzle puzzle ) {
			StartCoroutine( coroutine_FadeIn() );	
		}

		private IEnumerator coroutine_FadeIn () {
			yield return WaitForSeconds( 1f );

			_navButton.SetState( NavButtonState.Visible );
		}
	}
}
