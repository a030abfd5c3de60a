/*
 * Base for drop targets in the shelf minigame. Every shelf watches the shared static list of scene
 * items, hooks their move events in Start, and turns drags into preview, shelve or end-preview
 * calls on the concrete subclass. Each Update rebuilds this shelf's shelved and previewed lists
 * from the items' own Shelf and PreviewShelf fields, so the items hold the authoritative state. An
 * item that now points elsewhere first gets OnUnshelveItem. Update also records which finger IDs
 * are over the shelf's collider, and OnSceneItemMoved uses that to decide whether a drag is
 * hovering here. Each step checks IsShelfValid, so a shelf ignores items whose valid IDs lack its
 * ShelfID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Levels.Minigames.Shelf
{
	[RequireComponent(typeof(Touchable))]
	public abstract class ShelfMinigameAbstractShelf : AbstractMonoBehaviour
	{
		/// <summary>
		/// Rebuilt each Update and read by IsItemPreviewed and IsItemShelved, so a change an item
		/// makes during a frame shows here only after the next Update.
		/// </summary>
		private List<ShelfMinigameItem> _previewedItems;
		private List<ShelfMinigameItem> _shelvedItems;

		// Static fields
		//---------------------------------------------

		static protected List<ShelfMinigameItem> SceneItems { get; private set; }

		// Static methods
		//---------------------------------------------

		public static void RegisterItem( ShelfMinigameItem item )
		{
			// Duplicates are ignored, so an item that is enabled again still appears once.
			if ( !SceneItems.Contains( item ) ) {
				SceneItems.Add( item );
			}
		}

		/// <summary>
		/// Called from the item's OnDisable; removing an item that is not listed does nothing.
		/// </summary>
		public static void UnregisterItem( ShelfMinigameItem item )
		{
			if ( SceneItems.Contains( item ) ) {
				SceneItems.Remove( item );
			}
		}

		// Properties
		//---------------------------------------------

		abstract public string ShelfID { get; }
		
		protected Touchable _touchable { get; private set; }
		/// <summary>
		/// Finger IDs of active touches currently over _collider, maintained in Update.
		/// </summary>
		protected List<int> _hoveringTouches { get; private set; }
		protected Collider2D _collider { get; private set; }

		/// <summary>
		/// Zero before Awake allocates the list.
		/// </summary>
		public int ItemCount { get { return _shelvedItems == null ? 0 : _shelvedItems.Count; } }
		/// <summary>
		/// Array snapshots copied from the lists at the end of each Update's rebuild, for
		/// subclasses to read.
		/// </summary>
		protected ShelfMinigameItem[] ShelvedItems { get; private set; }
		protected ShelfMinigameItem[] PreviewedItems { get; private set; }

		// Initialization
		//---------------------------------------------

		static ShelfMinigameAbstractShelf()
		{
			// One list for the whole type, shared by every shelf subclass in the scene; items add
			// themselves in OnEnable.
			SceneItems = new List<ShelfMinigameItem>();
		}

		protected override void Awake()
		{
			base.Awake();

			_hoveringTouches = new List<int>();
			_touchable = GetComponent<Touchable>();
			_collider = GetComponent<Collider2D>();
			_previewedItems = new List<ShelfMinigameItem>();
			_shelvedItems = new List<ShelfMinigameItem>();
		}

		// Functions
		//---------------------------------------------

		protected override void Start()
		{
			base.Start();

			// Only items registered by the time this Start runs are wired; an item enabled later
			// gets no handlers from this shelf.
			foreach ( var item in SceneItems ) {
				item.OnMoveBeginEvent += OnSceneItemMoveBegin;
				item.OnMoveEvent += OnSceneItemMoved;
				item.OnMoveEndEvent += OnSceneItemMoveEnd;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Mirrors Start so a destroyed shelf leaves no handlers on surviving items.
			foreach ( var item in SceneItems ) {
				item.OnMoveBeginEvent -= OnSceneItemMoveBegin;
				item.OnMoveEvent -= OnSceneItemMoved;
				item.OnMoveEndEvent -= OnSceneItemMoveEnd;
			}
		}

		protected override void Update()
		{
			base.Update();

			// Must run before the lists are cleared: it compares last frame's shelved list with
			// each item's current Shelf to find items that moved to another shelf or to none.
			foreach ( var item in SceneItems ) {
				if ( _shelvedItems.Contains( item ) && item.Shelf != this ) {
					OnItemUnshelved( item );
				}
			}

			_shelvedItems.Clear();
			_previewedItems.Clear();

			foreach ( var item in SceneItems ) {
				if ( item.Shelf == this ) {
					_shelvedItems.Add( item );
				}
				if ( item.PreviewShelf == this ) {
					_previewedItems.Add( item );
				}
			}

			ShelvedItems = _shelvedItems.ToArray();
			PreviewedItems = _previewedItems.ToArray();

			// Screen positions go through ShelfMinigame.ScreenToWorldPosition before the collider
			// test; a touch is added once while over the shelf and removed when it reports a
			// position outside.
			for ( int i = 0; i < TouchInputManager.Instance.MaxTouches; i++ ) {
				var touch = TouchInputManager.Instance.GetTouch( i );

				if ( touch.active == false ) { continue; }

				var worldPosition = ShelfMinigame.ScreenToWorldPosition( touch.position );
				var point = _collider.OverlapPoint( worldPosition );

				if ( point ) {
					if ( !_hoveringTouches.Contains( touch.fingerId ) ) {
						_hoveringTouches.Add( touch.fingerId );
					}
				} else {
					if ( _hoveringTouches.Contains( touch.fingerId ) ) {
						_hoveringTouches.Remove( touch.fingerId );
					}
				}
			}
		}

		public bool IsItemPreviewed( ShelfMinigameItem item )
		{
			return _previewedItems.Contains( item );
		}

		public bool IsItemShelved( ShelfMinigameItem item )
		{
			return _shelvedItems.Contains( item );
		}

		/// <summary>
		/// Disables this shelf's Touchable and the touchables of items that were shelved as of the
		/// last Update.
		/// </summary>
		public virtual void OnComplete()
		{
			_touchable.enabled = false;

			_shelvedItems.ForEach( item => {
				item.OnComplete();
			});
		}

		// Events: SceneItem
		//-------------------------

		private void OnSceneItemMoveBegin( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			if ( item.IsShelfValid( this ) == false ) {
				return;
			}

			if ( !IsItemShelved( item ) ) {
				return;
			}
		}

		private void OnSceneItemMoved( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			if ( item.IsShelfValid( this ) == false ) {
				return;
			}

			// Example: a finger drags an item into the collider; the first call begins a preview,
			// later calls update it, and once the finger is outside the preview ends. If
			// CanItemFit is false while hovering, nothing changes, so an existing preview is kept.
			var canItemFit = CanItemFit( item );
			var isTouching = _hoveringTouches.Contains( touchInfo.fingerId );

			if ( isTouching ) {
				if ( canItemFit == false ) { return; }
				if ( !IsItemPreviewed( item ) ) {
					BeginPreviewingItem( item, worldPosition, touchInfo );
				}
				PreviewItem( item, worldPosition, touchInfo );
			} else {
				if ( IsItemPreviewed( item ) ) {
					EndPreviewingItem( item, worldPosition, touchInfo );
				}
			}
		}

		private void OnSceneItemMoveEnd( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			if ( item.IsShelfValid( this ) == false ) { return; }
			// An item is shelved on release only if this shelf was previewing it when it was let
			// go.
			if ( !IsItemPreviewed( item ) ) {
				return;
			}

			ShelveItem( item, worldPosition, touchInfo );
		}

		// Events: 
		//-------------------------

		private void BeginPreviewingItem( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			if ( item.IsShelfValid( this ) == false ) {
				return;
			}

			OnPreviewItemBegin( item, worldPosition, touchInfo );
		}

		/// <summary>
		/// Subclass hook; BeginPreviewingItem has already checked IsShelfValid.
		/// </summary>
		protected abstract void OnPreviewItemBegin( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo );

		private void PreviewItem( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			if ( item.IsShelfValid( this ) == false ) {
				return;
			}

			OnPreviewItem( item, worldPosition, touchInfo );
		}

		protected abstract void OnPreviewItem( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo );

		private void EndPreviewingItem( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			if ( item.IsShelfValid( this ) == false ) {
				return;
			}

			OnPreviewItemEnd( item, worldPosition, touchInfo );
		}

		protected abstract void OnPreviewItemEnd( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo );

		/// <summary>
		/// Public so callers such as the tray's Setup can shelve an item directly without a drag;
		/// still subject to IsShelfValid.
		/// </summary>
		public virtual void ShelveItem( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			if ( item.IsShelfValid( this ) == false ) {
				return;
			}

			OnShelveItem( item, worldPosition, touchInfo );
		}

		protected abstract void OnShelveItem( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo );

		/// <summary>
		/// No touch is involved here, so subclasses receive a null touchInfo and the item's current
		/// position.
		/// </summary>
		private void OnItemUnshelved( ShelfMinigameItem item )
		{
			OnUnshelveItem( item, item.transform.position, null );
		}

		protected abstract void OnUnshelveItem( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo );

		// Events
		//---------------------------------------------

		protected abstract bool CanItemFit( ShelfMinigameItem item );
	}
}
