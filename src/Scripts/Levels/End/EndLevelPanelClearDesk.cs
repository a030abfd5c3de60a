/*
 * Drives the clear-desk panel. When its content node starts, the panel sets up and shows the shelf
 * tray. From one second later, each frame checks whether every item in _herItems sits on the
 * storage or tray shelf and is not held. When that holds, the keyboard slides by _keyboardOffset a
 * second later, and only then does a touch on the polaroid raise OnPolaroidTouchedEvent, once.
 * HideTray hides the tray and her items.
 */
using System;
using System.Linq;
using Levels.Minigames.Shelf;
using UnityEngine;

namespace Levels.End {
	public class EndLevelPanelClearDesk : AbstractMonoBehaviour {
		
		private const float MIN_COMPLETE_TIME = 1f;

		[Header( "Tray" )]
		[SerializeField] private bool _showTray = true;
		[SerializeField] private int _traySlots = 2;
		[SerializeField] private ShelfMinigameItem[] _trayedItems;
		
		[Space( 10f )]
		[SerializeField] private bool _showStorage = true;
		[SerializeField] private ShelfMinigameItem[] _herItems;
		
		[SerializeField] private Transform _keyboard;
		[SerializeField] private Vector3 _keyboardOffset;
		
		[SerializeField] private Touchable _polaroid;

		public Action OnPolaroidTouchedEvent;
		
		private bool _solved;
		private bool _keyboardSlided;
		private bool _polaroidTouched;
		
		protected ContentNode _contentNode { get; private set; }
		protected ShelfMinigameTray _tray;
		protected ShelfMinigame[] _childShelves;
		protected ShelfMinigameItem[] _childItems;
		protected bool _isComplete;
		protected bool _isStarted { get; private set; }

		private float _startTime;

		private SpriteRenderer[] _herItemSprites;

		public bool AllItemsAreShelved {
			get {
				foreach ( ShelfMinigameItem item in _childItems ) {
					if ( !item.IsShelvedAndIdle ) {
						return false;
					}
				}
				return true;
			}
		}

// -------------------------------------------------------------------------------------------------
		protected override void Awake () {
			base.Awake();
			
			_isStarted = false;
			_contentNode = GetComponent<ContentNode>();
			_contentNode.OnStartEvent += OnPanelStart;

			_tray = FindObjectOfType<ShelfMinigameTray>();
			
			// MaxValue keeps the one-second gate in Update closed until OnPanelStart records the
			// real start time.
			_startTime = float.MaxValue;
			_childShelves = GetComponentsInChildren<ShelfMinigame>( includeInactive: true );
			_childItems = GetComponentsInChildren<ShelfMinigameItem>( includeInactive: true );
			
			_polaroid.OnTouchBeginEvent += OnPolaroidTouch;

			// These renderers line up index for index with _herItems, which Update relies on when
			// it sets sorting orders.
			_herItemSprites = _herItems
				.Select( item => {
					return item.GetComponentInChildren<SpriteRenderer>();
				})
				.ToArray();
		}

		protected void OnPanelStart () {
			_isStarted = true;
			_startTime = Time.time;

			// Show tray
			_tray.Setup( _showTray, _showStorage, _traySlots, _trayedItems );
			_tray.gameObject.SetActive( true );
		}

		protected override void Update () {
			base.Update();
			
			if ( !_isStarted ) return;
			if ( _isComplete ) return;
			if ( Time.time - _startTime < MIN_COMPLETE_TIME ) return;
			
			CheckComplete();

			// Fix sorting order
			for ( int i = 0; i < _herItems.Length; i++ ) {
				ShelfMinigameItem gameItem = _herItems[i];
				SpriteRenderer itemRenderer = _herItemSprites[i];
				
				// A touched item draws at order 100, so it stays above the other items (order 0)
				// while it is held.
				itemRenderer.sortingOrder = ( gameItem.IsBeingTouched ) ? 100 : 0;
			}
		}

		protected void CompletePanel () {
			// Repeat calls return here, so the tray, every child shelf and the content node are
			// completed at most once.
			if ( _isComplete ) return;
			
			_isComplete = true;
			_tray.OnComplete();
			
			foreach ( ShelfMinigame shelf in _childShelves ) {
				shelf.OnComplete();
			}
			
			_contentNode.CompleteNode();
		}

		protected void CheckComplete () {
			if ( _solved ) return;
			
			bool allAreInRightSpot = true;
			// If _herItems is empty, the flag stays true and the desk counts as solved on the
			// first check.
			foreach ( ShelfMinigameItem gameItem in _herItems ) {
				if ( gameItem.IsBeingTouched ) {
					allAreInRightSpot = false;
				}

				if ( gameItem.ShelfID != "STORAGE" && gameItem.ShelfID != "TRAY" ) {
					allAreInRightSpot = false;
				}	
			}
			
			if ( allAreInRightSpot ) {
				_solved = true;
				
				// _solved is set before the delayed slide, so later frames skip this check and the
				// keyboard slides only once.
				TimeDelayedCallback( 1f, SlideKeyboard );
			}
		}

		private void OnPolaroidTouch ( TouchInfo touch ) {
			// Because of these three gates, only the first polaroid touch after the desk is solved
			// and the slide has begun raises the event. _keyboardSlided is set when the tween
			// starts, not when it ends.
			if ( _polaroidTouched ) return;
			if ( !_solved ) return;
			if ( !_keyboardSlided ) return;
			
			_polaroidTouched = true;

			if ( OnPolaroidTouchedEvent != null ) {
				OnPolaroidTouchedEvent();
			}
		}

		private void SlideKeyboard () {
			_keyboardSlided = true;

			Easing.TweenPosition( _keyboard, _keyboard.position, _keyboard.position + _keyboardOffset, 1f, Easing.Type.QuadOut );
		}
		
// -------------------------------------------------------------------------------------------------
		// EROSION
		public void HideTray () {
			_tray.IsVisible = false;
			
			SpriteRenderer[] sprites = _tray.GetComponentsInChildren<SpriteRenderer>();
			foreach ( SpriteRenderer sprite in sprites ) {
				sprite.enabled = false;
			}

			foreach ( ShelfMinigameItem gameItem in _herItems ) {
				gameItem.gameObject.SetActive( false );
			}
		}
	}
}
