/*
 * Runs the polaroid panel. Every photo starts hidden with its dot off, and when the content node
 * starts the dots pop in one by one, each with a pin sound. Expanding a photo brings it to the
 * front and locks the other photos. Dismissing a photo unlocks them all and checks whether every
 * photo is solved; if so, input is shut off and OnPanelComplete is raised.
 */
using System.Collections;
using Puzzles.Photo;
using UnityEngine;

namespace Levels.End {
	[RequireComponent( typeof( ContentNode ) )]
	public class EndLevelPanelPolaroids : AbstractMonoBehaviour {
		
		[SerializeField] private PhotoPuzzle[] _puzzles;
		[SerializeField] private FMODUnity.StudioEventEmitter _sfxPin;

		public System.Action OnPanelComplete;
		
		private bool _isComplete;
		private ContentNode _contentNode;

// -------------------------------------------------------------------------------------------------
		protected override void Start () {
			base.Start();
			
			// Subscribe to photo events
			foreach ( PhotoPuzzle puzzle in _puzzles ) {
				puzzle.OnPhotoExpandedEvent += OnPhotoExpanded;
				puzzle.OnPhotoDismissedEvent += OnPhotoDismissed;
				
				puzzle.CanvasGroup.alpha = 0f;
				puzzle.Dot.gameObject.SetActive( false );
			}

			_contentNode = GetComponent<ContentNode>();
			_contentNode.OnStartEvent += OnPanelStart;
		}
		
		private void OnPanelStart () {
			StartCoroutine( coroutine_ShowDots() );
		}
		
		private void OnPhotoExpanded ( PhotoPuzzle puzzle ) {
			// Moving the photo to the last sibling index draws it above its siblings in the UI.
			puzzle.transform.SetSiblingIndex( puzzle.transform.parent.childCount - 1 );
			puzzle.CanvasGroup.alpha = 1f;
			
			// Disable input on neighbouring puzzles
			foreach ( PhotoPuzzle photoPuzzle in _puzzles ) {
				if ( photoPuzzle != puzzle ) {
					photoPuzzle.InputEnabled = false;
				}
			}
		}

		private void OnPhotoDismissed ( PhotoPuzzle puzzle ) {
			// Re-enable any neighbouring puzzles
			foreach ( PhotoPuzzle photoPuzzle in _puzzles ) {
				photoPuzzle.InputEnabled = true;
			}

			// Completion is checked only on dismissal, so the last photo counts only once it has
			// been closed.
			CheckForLevelComplete();
		}

		private void CheckForLevelComplete () {
			foreach ( PhotoPuzzle puzzle in _puzzles ) {
				if ( !puzzle.IsSolved ) {
					return;
				}
			}
			
			// Disable input
			foreach ( PhotoPuzzle puzzle in _puzzles ) {
				puzzle.InputEnabled = false;
				puzzle.GetComponentInChildren<CanvasGroup>().blocksRaycasts = false;
			}

			_isComplete = true;
			if ( OnPanelComplete != null ) {
				OnPanelComplete();
			}
		}

		private IEnumerator coroutine_ShowDots () {
			yield return new WaitForSeconds( 0.5f );
			foreach ( PhotoPuzzle puzzle in _puzzles ) {
				puzzle.Dot.gameObject.SetActive( true );
				Vector3 initialSize = puzzle.Dot.transform.localScale;
				
				_sfxPin.Play();
				// Each dot's 0.5 s tween is awaited before the next starts, so with four puzzles
				// the dots finish 2.5 s after the node starts.
				yield return Easing.TweenScale( puzzle.Dot.transform, Vector3.zero, initialSize, 0.5f, Easing.Type.BackOut );
			}
		}
	}
}
