/*
 * The tray's shelf accepts any item that allows TRAY and lays the items out left to right in equal
 * slots across its collider, newest first. Each Update recomputes the area from the collider,
 * lowers items slightly while something is previewed, and gives every resting item a position, a
 * fitted scale and the tray sorting order. Previews show the dragged item sitting on the top edge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Levels.Minigames.Shelf
{
	public class ShelfMinigameTrayShelf : ShelfMinigameAbstractShelf
	{
		// Properties
		//---------------------------------------------

		override public string ShelfID { get { return "TRAY"; } }

		// State
		//---------------------------------------------

		private Rect _rect;
		private Rect[] _rects;
		/// <summary>
		/// Setup clamps this to the range 1 to 10 and allocates _rects to match, so Setup must run
		/// before Start.
		/// </summary>
		private int _slotCount = 1;
		private float _previewInfluence;

		/// <summary>
		/// Layout order; index 0 is the leftmost slot.
		/// </summary>
		private List<ShelfMinigameItem> _trayItems = new List<ShelfMinigameItem>();

		// Functions
		//---------------------------------------------

		protected override void Start()
		{
			base.Start();

			CalculateRects();
		}

		private void CalculateRects()
		{
			// Collider-sized rect centered on the transform, then shifted to a bottom-left origin.
			_rect = new Rect( transform.position, _collider.bounds.size );
			_rect.x -= _rect.width / 2f;
			_rect.y -= _rect.height / 2f;
		
			for ( int i = 0; i < _slotCount; i++ ) {
				var rect = _rect;
				rect.width = _rect.width / _slotCount;
				rect.x = _rect.x + rect.width * i;
				
				_rects[i] = rect;
			}
		}

		protected override void Update()
		{
			base.Update();

			CalculateRects();
			_previewInfluence = Mathf.Lerp( _previewInfluence, PreviewedItems.Length > 0 ? 1f : 0f, LocalDeltaTime * 20f );

			var shelfIndex = 0;

			for ( int i = 0; i < _trayItems.Count; i++ ) {
				var item = _trayItems[i];

				// Held items are skipped without taking a slot, so the other items close the gap.
				if ( item.IsBeingTouched ) { continue; }

				// The slots are shared equally among the items: a slotCount of 4 with 2 items
				// gives two half-width slots. With more items than slots, the row comes from
				// IndexTo2D and each row sits one shelf height lower.
				var rows = Mathf.Min( _slotCount, _trayItems.Count );
				var shelfX = shelfIndex % rows;
				var index2D = MathUtils.IndexTo2D( shelfIndex, rows );

				var rect = _rect;
				rect.width = _rect.width / rows;
				rect.x = _rect.x + rect.width * shelfX;

				Vector3 position = rect.center + item.CenterOffset;
				position.y -= _rect.height * index2D.y;
				// Lowers items by up to a quarter of the shelf height while anything is previewed
				// here.
				position.y -= _rect.height / 4f * _previewInfluence;

				// Eases from the current shelf pose; the item adds its own smoothing on top.
				position = Vector3.Lerp( item.ShelfPosition, position, LocalDeltaTime * 20f );

				// x% newly calculated rect for offsetting inside for padding from the edge
				var scaleRect = rect.GetExpandedRect( -rect.height * 0.1f );
				var scale = item.GetScaleInArea( new Vector2( scaleRect.width, scaleRect.height ) );
				var sortingOrder = ShelfMinigameItem.SORTING_ORDER_TRAY;

				item.UpdateOnShelf( position, scale, sortingOrder );

				shelfIndex++;
			}
		}

		public void Setup( int slotCount )
		{
			_slotCount = Mathf.Clamp( slotCount, 1, 10 );
			_rects = new Rect[_slotCount];
		}

		// Events: Preview
		//-------------------------

		protected override void OnPreviewItemBegin( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			item.BeginPreview( this );
		}

		protected override void OnPreviewItem( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			var itemRect = item.Rect;

			var position = item.DragPosition;
			// Keeps the finger's x but places the collider center on the shelf's top edge.
			position.y = _rect.yMax + item.CenterOffset.y;

			var scale = 1f;
			var sortingOrder = ShelfMinigameItem.SORTING_ORDER_TRAY;
			
			item.Preview( position, scale, sortingOrder );
		}

		protected override void OnPreviewItemEnd( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			item.EndPreview();
		}

		// Events: Shelf
		//-------------------------

		protected override void OnShelveItem( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			// Starts at the item's current position and scale 1; the next Update replaces these
			// with the slot layout.
			var position = item.transform.position;
			var scale = 1f;
			var sortingOrder = ShelfMinigameItem.SORTING_ORDER_TRAY;
			
			item.BeginShelf( this );
			item.UpdateOnShelf( position, scale, sortingOrder );

			if ( !_trayItems.Contains( item ) ) {
				// Inserted at the front, so a newly shelved item takes the first slot and the
				// others shift right.
				_trayItems.Insert( 0, item );
			}
		}

		protected override void OnUnshelveItem( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			if ( _trayItems.Contains( item ) ) {
				_trayItems.Remove( item );
			}
		}

		// Events: Full
		//-------------------------

		protected override bool CanItemFit( ShelfMinigameItem item )
		{
			// The tray never refuses an item.
			return true;
		}
	}
}
