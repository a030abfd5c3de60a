/*
 * Base for moving-in panels whose items sit in grids and the shared tray. When the node starts,
 * the tray is set up with _trayedItems. Each frame, the active node completes once the tray is
 * empty and no finger is on screen, and completion locks the child items and flushes the tray. At
 * level end, MovingIn3Level calls SendAnalyticEvent and then SaveGridData, which fills empty grid
 * cells with unplaced items and records the resulting layout into PanelData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Levels.MovingIn3
{
	using UnityEngine;
	using Levels.Minigames.Grid;

	public abstract class AbstractMovingIn3LevelItemsPanel : AbstractMovingIn3LevelPanel
	{
		// Config
		private const int KRISH_REQUIRED_ITEM_COUNT = 3;

		// Inspector
		[SerializeField]
		private bool _saveData = true;
		/// <summary>
		/// Written to PanelData.persistenceID to identify this panel's saved layout.
		/// </summary>
		[SerializeField]
		private int _persistenceID = 0;
		[SerializeField]
		private GridMinigameItem[] _trayedItems = null;

		// Properties
		public PlayerMovingPanelData PanelData { get; private set; }
		public bool SaveData { get { return this._saveData; } }
		
		// State
		private bool _completed = false;

		/// <summary>
		/// Passed as the tray's second Setup argument; subclasses return false to set up the tray
		/// without storage.
		/// </summary>
		protected virtual bool UseStorage
		{
			get
			{
				return true;
			}
		}

		protected override void Start()
		{
			base.Start();
		}

		protected override void OnNodeStart()
		{
			base.OnNodeStart();

			this._tray.Setup(true, this.UseStorage, this._trayedItems);
		}

		protected override void OnNodeComplete()
		{
			base.OnNodeComplete();

			GridMinigameItem[] items = GetComponentsInChildren<GridMinigameItem>();
			foreach (GridMinigameItem item in items)
			{
				item.SetInputEnabled(false);
			}

			this._tray.Flush();
		}

		protected override void Update()
		{
			base.Update();
			
			// Waiting for zero touches keeps the node from completing while a finger is still
			// down.
			if (this._contentNode.IsActiveNode && this._tray.TrayedItemCount < 1 && Input.touchCount == 0)
			{
				this._contentNode.CompleteNode();
			}
		}

		public void SendAnalyticEvent()
		{
			// Lists the persistence IDs of the active child items that are placed.
			List<string> itemsMoved = GetComponentsInChildren<GridMinigameItem>()
				.Where(item => item.IsPlaced)
				.Select(i => i.PersistenceID.ToString()).ToList();
			
			AnalyticsManager.OnMovingInPanelComplete(name, itemsMoved);
		}

		public void SaveGridData()
		{
			GridMinigame[] grids = GetComponentsInChildren<GridMinigame>();
			
			// Matching is a plain substring test on the object name, so any name containing "his"
			// counts. Both lists take only unplaced items, widest Size.x first, so larger items
			// get the first try at each cell.
			List<GridMinigameItem> hisItems = GetComponentsInChildren<GridMinigameItem>().Where(item => item.name.Contains("his") && !item.IsPlaced).OrderByDescending(item => item.Size.x).ToList();
			List<GridMinigameItem> otherItems = GetComponentsInChildren<GridMinigameItem>().Where(item => !item.name.Contains("his") && !item.IsPlaced).OrderByDescending(item => item.Size.x).ToList();

			int addedKrishItemCount = GetComponentsInChildren<GridMinigameItem>().Count(item => item.name.Contains("his") && item.IsPlaced);
			
			// Make sure that there are at least the same number of free slots in the panel as the number of Krish
			// items we're going to put in!
			bool needToPlaceKrishItems = true;
			int freeSlotsCount = 0;
			foreach (GridMinigame grid in grids)
			{
				foreach (GridMinigameItem gridItem in grid.GridItems)
				{
					if (gridItem == null)
					{
						freeSlotsCount++;
					}
				}
			}
			
			if (freeSlotsCount < KRISH_REQUIRED_ITEM_COUNT)
			{
				// We need to remove some items so that Krish can be placed!
				Debug.Log("Not enough slots (" + freeSlotsCount + ") for Krish's items(" + KRISH_REQUIRED_ITEM_COUNT + ")");

				// Holds the placed items whose names lack "his". Each one is pulled out and hidden
				// and counts as one freed cell, until KRISH_REQUIRED_ITEM_COUNT free cells exist
				// or the list runs out.
				List<GridMinigameItem> placedKrishItems = GetComponentsInChildren<GridMinigameItem>().Where(item => !item.name.Contains("his") && item.IsPlaced).ToList();
				while (freeSlotsCount < KRISH_REQUIRED_ITEM_COUNT && placedKrishItems.Count > 0)
				{
					GridMinigameItem itemToRemove = placedKrishItems.First();
					itemToRemove.RemoveFromGrid();
					itemToRemove.gameObject.SetActive(false);
					placedKrishItems.RemoveAt(0);
					freeSlotsCount++;
				}
			}

			// Loop through the grids
			for (int g = 0; g < grids.Length; g++)
			{
				for (int x = 0; x < grids[g].GridItems.GetLength(1); x++)
				{
					for (int y = 0; y < grids[g].GridItems.GetLength(0); y++)
					{		
						if (grids[g].GridItems[y, x] != null)
						{
							continue;
						}
						
						// Find Krish items first!
						bool added = false;
						
						List<GridMinigameItem> itemsList = (needToPlaceKrishItems ? hisItems : otherItems);
						foreach (GridMinigameItem item in itemsList)
						{
							if (grids[g].CanItemBeAdded(item, new Int2(y, x)) && item.IsGridIdValid(grids[g].GridID))
							{
								grids[g].AddItem(item, new Int2(y, x));
								// Removing from the list being enumerated works only because the
								// loop breaks right after.
								itemsList.Remove(item);

								if (needToPlaceKrishItems)
								{
									addedKrishItemCount++;
								}
								
								// Skips the cells the item covers along this index. For example,
								// an item with Size.x 3 added at y 2 sets y to 4, and the loop
								// continues at 5.
								y += item.Size.x - 1;
								added = true;
								break;
							}
						}

						// Couldn't fit a Krish item in, try another item
						if (!added)
						{
							 itemsList = !needToPlaceKrishItems ? hisItems : otherItems;
							foreach (GridMinigameItem item in itemsList)
							{
								if (grids[g].CanItemBeAdded(item, new Int2(y, x)) && item.IsGridIdValid(grids[g].GridID))
								{
									grids[g].AddItem(item, new Int2(y, x));
									itemsList.Remove(item);

									if (!needToPlaceKrishItems)
									{
										addedKrishItemCount++;
									}
									
									y += item.Size.x - 1;
									added = true;
									break;
								}
							}
						}
						
						// Once we have added enough Krish items, allow other items to be added, then keep it
						// fifty fifty
						if (addedKrishItemCount >= KRISH_REQUIRED_ITEM_COUNT)
						{
							// Until the count of placed "his" items reaches
							// KRISH_REQUIRED_ITEM_COUNT, those items are preferred. From then on
							// the preference flips at every empty cell visited, whether or not
							// anything was added there. For example, with one such item already
							// placed, two more must be added before the alternation starts.
							needToPlaceKrishItems = !needToPlaceKrishItems;
						}
					}
				}
				
			}

			PanelData = new PlayerMovingPanelData();
			PanelData.persistenceID = this._persistenceID;
			PanelData.grids = new PlayerMovingPanelData.GridData[grids.Length];

			for (int g = 0; g < grids.Length; g++)
			{
				List<PlayerMovingPanelData.GridData.ItemProperties> itemDatas = new List<PlayerMovingPanelData.GridData.ItemProperties>();
				
				for (int x = 0; x < grids[g].GridItems.GetLength(1); x++)
				{
					for (int y = 0; y < grids[g].GridItems.GetLength(0); y++)
					{
						GridMinigameItem item = grids[g].GridItems[y, x];
						if (item != null)
						{
							itemDatas.Add(new PlayerMovingPanelData.GridData.ItemProperties(item.PersistenceID, new Int2(y, x)));
							// Records a wide item once, at the first cell the scan meets.
							y += item.Size.x - 1;
						}
					}
				}
			
				PanelData.grids[g] = new PlayerMovingPanelData.GridData { persistenceID = grids[g].PersistenceID, items = itemDatas.ToArray() };
			}
		}
	}

}
