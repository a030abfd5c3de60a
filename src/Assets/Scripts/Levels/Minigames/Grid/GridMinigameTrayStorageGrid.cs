/*
 * Holds a stack of tray items shown at half size, newest first, and raises add and remove events
 * that the tray turns into sounds. Each LateUpdate lays the stack out downward from the grid's
 * position, 0.17 apart. Pointer presses on the grid are relayed to the top item, so dragging on
 * storage drags that item out. Freeze makes adds and removes return before they change the list or
 * fire events.
 */
using System.Collections.Generic;
using Levels.Minigames;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Levels.Minigames.Grid
{
	public class GridMinigameTrayStorageGrid : AbstractGridMinigameGrid, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		public delegate void OnItemHandler(GridMinigameItem item);
		public event OnItemHandler OnItemAddedEvent = null;
		public event OnItemHandler OnItemRemovedEvent = null;

		private const float ITEM_SCALE_PLACED 	= 0.5f;
		private const float ITEM_SCALE_PREVIEW 	= 0.8f;

		/// <summary>
		/// Item receiving relayed pointer events between down and up; null when no relay is in
		/// progress.
		/// </summary>
		private GridMinigameItem _itemRelay = null;
		
		private bool  _frozen = false;
		
		private List<GridMinigameItem> _items = new List<GridMinigameItem>();
		
		//--------------------------------------
		// Getters / Setters
		//--------------------------------------
		
		public override string GridID { get { return "STORAGE"; } }
		public override int GridPriority { get { return 2; } }
		public override int ItemCount { get { return _items.Count; } }
		
		//--------------------------------------
		// Life Cycle
		//--------------------------------------
		
		protected override void LateUpdate()
		{
			base.LateUpdate();
			
			// Place items
			Vector3 itemPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.01f);
			for (int i=0; i<_items.Count; i++)
			{
				GridMinigameItem item = _items[i];
				// Index 0, the newest item, sits at the grid's position and index 2 sits 0.34
				// lower; every item shares sort order 15000.
				Vector3 pos = itemPosition - new Vector3(0, 0.17f * i, 0);
				item.SetPlacedProperties(pos, ITEM_SCALE_PLACED, 15000);
			}
		}

		//--------------------------------------
		// Interface
		//--------------------------------------

		public override void OnItemPreviewBegin(GridMinigameItem item, Vector3 position)
		{
			base.OnItemPreviewBegin(item, position);
			UpdateItemPreviewState(item, position);
		}

		public override void OnItemPreviewing(GridMinigameItem item, Vector3 position)
		{
			base.OnItemPreviewing(item, position);
			UpdateItemPreviewState(item, position);
		}

		public override void OnItemPreviewEnd(GridMinigameItem item, Vector3 position)
		{
			base.OnItemPreviewEnd(item, position);
		}

		public override bool CanItemBeAdded(GridMinigameItem item, Vector3 position)
		{
			base.CanItemBeAdded(item, position);
			// The answer depends only on the frozen flag and the item's CanTray.
			if (_frozen) return false;
			
			return item.CanTray;
		}
		
		public override void AddItem(GridMinigameItem item, Vector3 position)
		{
			base.AddItem(item, position);
			if (_frozen) return;
			
			if (!_items.Contains(item))
			{
				// New items go to the front, so the latest stored item is the one OnPointerDown
				// picks.
				_items.Insert(0, item);
			}
			
			// Fires even when the item was already stored.
			if(OnItemAddedEvent != null)
				OnItemAddedEvent(item);
		}

		public override void RemoveItem(GridMinigameItem item)
		{
			base.RemoveItem(item);
			if (_frozen) return;
			
			if (_items.Contains(item))
			{
				_items.Remove(item);
			}
			
			// Fires whether or not the item was in the list.
			if(OnItemRemovedEvent != null)
				OnItemRemovedEvent(item);
		}
		
		//--------------------------------------
		// Helpers
		//--------------------------------------
		
		private void UpdateItemPreviewState(GridMinigameItem item, Vector3 position)
		{
			item.SetPreviewProperties(item.DragPosition, ITEM_SCALE_PREVIEW, 31001);
		}
		
		public void Freeze()
		{
			_frozen = true;
		}

		#region IPointerHandler
		
		public void OnPointerDown(PointerEventData eventData)
		{
			// An empty storage ignores the press and the relay stays null, so drag and up do
			// nothing either.
			if (_items.Count < 1) return;
			
			// Start controlling the first item
			_itemRelay = _items[0];
			_itemRelay.OnPointerDown(eventData);
		}
		
		public void OnDrag(PointerEventData eventData)
		{
			if (_itemRelay == null) return;
			
			// Continue controlling the first item
			_itemRelay.OnDrag(eventData);
		}
		
		public void OnPointerUp(PointerEventData eventData)
		{
			if (_itemRelay == null) return;

			// End controlling the first item
			_itemRelay.OnPointerUp(eventData);
			// Clearing the relay ends the hand-off; the next press picks whatever item is at index
			// 0 at that time.
			_itemRelay = null;
		}
		
		#endregion
	}
}
