/*
 * Keeps an ordered row of tray items and lays them out right to left inside its collider, with
 * index 0 at the right end and each later index one slot further left. Setup waits two frames,
 * then adds the starting items in array order; after that, dropped items are inserted according to
 * their x position. LateUpdate eases every item toward its slot each frame, and Freeze stops all
 * further adds and removes.
 */
using System.Collections.Generic;
using Levels.Minigames;
using UnityEngine;

namespace Levels.Minigames.Grid
{
	public class GridMinigameTrayGrid : AbstractGridMinigameGrid
	{
		private const float ITEM_SCALE_PREVIEW 	= 0.9f;

		private bool  _frozen = false;
		private bool  _isSetup        = false;
		/// <summary>
		/// Eased 0..1 factor that slides the whole row in from one collider width to the left.
		/// </summary>
		private float _initInfluence  = 0f;
		
		private List<GridMinigameItem> _items = new List<GridMinigameItem>();
		
		//--------------------------------------
		// Getters / Setters
		//--------------------------------------
		
		public override string GridID { get { return "TRAY"; } }
		public override int GridPriority { get { return 1; } }
		public override int ItemCount { get { return _items.Count; } }
		
		//--------------------------------------
		// Initialization
		//--------------------------------------
		
		public void Setup(GridMinigameItem[] items)
		{
			// A null placeholder makes ItemCount 1 until the deferred setup runs; LateUpdate skips
			// null entries.
			_items.Add(null);
			
			FrameDelayedCallback(2, () =>
			{
				UpdateScreenRect();
				// The fresh list drops the placeholder and anything added before this callback.
				_items = new List<GridMinigameItem>();
				
				// Add the items
				if (items != null)
				{
					for (int i=0; i<items.Length; i++)
					{
						// Each AddToGrid reaches AddItem while _isSetup is still false, so the
						// items keep their array order.
						items[i].AddToGrid(this, items[i].transform.position);
					}
				}
				
				_isSetup = true;
			});
		}
		
		//--------------------------------------
		// Life Cycle
		//--------------------------------------
		
		protected override void LateUpdate()
		{
			base.LateUpdate();

			_initInfluence = MathUtils.FrameLerp(_initInfluence, 0.5f, true);
			
			// Place items
			for (int i=0; i<_items.Count; i++)
			{
				GridMinigameItem item = _items[i];
				if (item == null) continue;
				
				Vector3 itemPosition = GetItemPosition(i);
				// Only x is eased; y and z snap to the slot. Lerp clamps, so a frame of 0.05 s or
				// longer jumps straight there.
				itemPosition.x = Mathf.Lerp(item.transform.position.x, itemPosition.x, LocalDeltaTime * 20f);
				
				// A sort order of 10100 - i draws the rightmost item on top.
				item.SetPlacedProperties(itemPosition, 1f, 10100 - i);
			}
		}

		private Vector3 GetItemPosition(int i)
		{
			// Slot width is the collider width divided by the item count capped at 3: width 1.2
			// with 5 items gives 0.4, so slots 3 and 4 fall left of the collider.
			float maxItems = Mathf.Min(3, _items.Count);
			float w = _collider.size.x / maxItems;
			Vector3 itemPosition = new Vector3(transform.position.x + _collider.size.x/2 - (w/2), transform.position.y, transform.position.z - 0.01f);

			Vector3 pos = itemPosition - new Vector3(w * i, 0, 0);
			// At _initInfluence 0 the row is shifted one full collider width left; the shift fades
			// to zero as the eased value nears 1.
			pos -= (Vector3)Vector2.Lerp(new Vector2(_collider.size.x, 0), Vector2.zero, Easing.Ease(Easing.Type.SineOut, 0, 1f, _initInfluence));
			return pos;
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

		public override bool CanItemBeAdded(GridMinigameItem item, Vector3 position)
		{
			base.CanItemBeAdded(item, position);
			if (_frozen) return false;

			return item.CanTray;
		}
		
		public override void AddItem(GridMinigameItem item, Vector3 position)
		{
			base.AddItem(item, position);
			if (_frozen) return;
			if (_items.Contains(item)) return;
			
			if (!_isSetup)
			{
				// Add exact position
				int index = ItemCount;
				_items.Insert(Mathf.Clamp(index, 0, ItemCount), item);
				
				// The item is snapped to the position computed for index _items.Count, and
				// LateUpdate then eases its x onto its own slot.
				Vector3 itemPosition = GetItemPosition(_items.Count);
				item.transform.position = itemPosition;
				item.SetPlacedPropertiesInstantly(itemPosition, 1f, 10000);
			}
			else
			{
				int index = GetItemGridIndex(item);
				_items.Insert(Mathf.Clamp(index, 0, ItemCount), item);
			}
		}
		
		private int GetItemGridIndex(GridMinigameItem item)
		{
			// Returns the first index whose item lies left of the given one, so the new item goes
			// just before it. Items at x 0.3, 0.1 and -0.1 with a drop at 0.2 give 1; a drop left
			// of all of them gives int.MaxValue, which AddItem clamps to the end.
			int index = int.MaxValue;
			for (int x=0; x<_items.Count; x++)
			{
				if (item.transform.position.x > _items[x].transform.position.x && x < index)
					index = x;
			}
			
			return index;
		}

		public override void RemoveItem(GridMinigameItem item)
		{
			base.RemoveItem(item);
			if (_frozen) return;
			
			if (_items.Contains(item))
			{
				_items.Remove(item);
			}
		}
		
		//--------------------------------------
		// Helpers
		//--------------------------------------
		
		private void UpdateItemPreviewState(GridMinigameItem item, Vector3 position)
		{
			// The preview follows the drag position at sort order 31001, above the placed items.
			item.SetPreviewProperties(item.DragPosition, ITEM_SCALE_PREVIEW, 31001);
		}
		
		public void Freeze()
		{
			_frozen = true;
		}
	}
}
