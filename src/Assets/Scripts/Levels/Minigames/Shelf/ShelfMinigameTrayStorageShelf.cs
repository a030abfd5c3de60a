/*
 * Storage tray shelf that accepts every item and keeps the shelved items in a stack, with only the
 * newest untouched one shown at full size. Shelving inserts the item at the front of _trayItems,
 * and unshelving removes it. Each frame, SetAllStorageItemProperties eases every untouched item
 * toward its target. The front item goes to the shelf centre, scaled to fit the padded area, and
 * each other item goes below the shelf at zero scale. A touch that starts on the shelf is handed
 * to the last entry of ShelvedItems. Previewing an item places it above the shelf.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Levels.Minigames.Shelf
{
	public class ShelfMinigameTrayStorageShelf : ShelfMinigameAbstractShelf
	{
		public override string ShelfID { get { return "STORAGE"; } }

		/// <summary>
		/// Only the width and height are used: the size of the collider bounds, taken once in
		/// Start.
		/// </summary>
		private Rect _rect;
		private Rect _paddedRect;

		private List<ShelfMinigameItem> _trayItems = new List<ShelfMinigameItem>();
		
		protected override void Awake()
		{
			base.Awake();
		
			_touchable.OnTouchBeginEvent += OnTouchBegin;
			_touchable.OnTouchingEvent += OnTouching;
			_touchable.OnTouchEndEvent += OnTouchEnd;
		}
		
		protected override void Start()
		{
			base.Start();

			_rect = new Rect(Vector2.zero, _collider.bounds.size);
			// Shrunk by a small margin and used as the fit area for the front item.
			_paddedRect = _rect.GetExpandedRect(-0.034f);
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
		
			_touchable.OnTouchBeginEvent -= OnTouchBegin;
			_touchable.OnTouchingEvent -= OnTouching;
			_touchable.OnTouchEndEvent -= OnTouchEnd;
		}
		
		protected override void Update()
		{
			base.Update();
			// Used as a per-frame smoothing factor: at 0.016 s a frame, t is 0.32, so each frame
			// closes about a third of the gap. Lerp clamps t to 1, so frames longer than 0.05 s
			// snap straight to the target.
			SetAllStorageItemProperties(LocalDeltaTime * 20f);
		}
		
		private void SetAllStorageItemProperties(float t)
		{
			int itemCount = 0;
			
			for (int i = 0; i < _trayItems.Count; i++)
			{
				ShelfMinigameItem item = _trayItems[i];
				// Touched items are skipped and not counted, so the next untouched item becomes
				// the front one.
				if (item.IsBeingTouched) continue;
				// Default for items behind the front one: one rect height lower per position, at
				// scale 0, so they are hidden.
				Vector3 newTargetPos = transform.position - new Vector3(0f, _rect.height * (itemCount + 1), 0f);
				float newTargetScale = 0f;
				int newTargetSortingLayer = 19500;

				if (itemCount == 0)
				{
					newTargetPos = transform.position + (Vector3)item.CenterOffset;
					newTargetScale = item.GetScaleInArea(new Vector2(_paddedRect.width, _paddedRect.height));
				}

				newTargetPos = Vector3.Lerp(item.ShelfPosition, newTargetPos, t);
				newTargetScale = Mathf.Lerp(item.ShelfScale, newTargetScale, t);

				item.UpdateOnShelf(newTargetPos, newTargetScale, newTargetSortingLayer);
			
				itemCount++;
			}
		}

		public override void OnComplete()
		{
			base.OnComplete();
		}
		
		private void OnTouchBegin(TouchInfo touch)
		{
			if (ShelvedItems.Length <= 0) return;
			ShelfMinigameItem itemToTouch = ShelvedItems[ShelvedItems.Length - 1];
			// Redirects the touch from the shelf to its last shelved item, so the player picks
			// that item up.
			touch.ReTouch(itemToTouch.gameObject);
		}
		
		private void OnTouching(TouchInfo touch){}
		
		private void OnTouchEnd(TouchInfo touch){}
		
		protected override bool CanItemFit(ShelfMinigameItem item)
		{
			return true;
		}
		
		protected override void OnPreviewItemBegin(ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo)
		{
			item.BeginPreview(this);
		}
		
		protected override void OnPreviewItem(ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo)
		{
			float scaleInArea = item.GetScaleInArea(new Vector2(_rect.width, _rect.height));
			Rect itemRect = item.Rect;
			// Adds the offset from the bottom-centre of item.Rect to the item's transform, so that
			// point, not the pivot, lands half a shelf height above the shelf's position.
			Vector3 newTargetPosition = transform.position + new Vector3(0f, _rect.height / 2f, 0f) + (item.transform.position - new Vector3(itemRect.center.x, itemRect.yMin));
			int newSortingLayer = 30000;
			
			item.Preview(newTargetPosition, scaleInArea, newSortingLayer);
		}
		
		protected override void OnPreviewItemEnd(ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo)
		{
			item.EndPreview();
		}
		
		protected override void OnShelveItem(ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo)
		{
			item.BeginShelf(this);

			// Inserting at index 0 makes the newest item the front one; the Contains check stops
			// duplicates.
			if (!_trayItems.Contains(item)) _trayItems.Insert(0, item);
		}
		
		protected override void OnUnshelveItem(ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo)
		{
			if (_trayItems.Contains(item)) _trayItems.Remove(item);
		}
		
	}
}
