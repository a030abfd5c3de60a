/*
 * Base for moving-out panels where items go into the box tray. While the node is active and the
 * tray grid is valid, the shared next button turns visible once the tray holds an item and turns
 * disabled again when it empties. A press while ready completes the node, unhooks the handler and
 * locks item input. Completion then sends analytics for items in the "TRAY" grid and flushes the
 * tray.
 */
using System.Collections.Generic;

namespace Levels.MovingOut3
{
	using UnityEngine;
	using System.Linq;
	using Levels.Minigames.Grid;

	public abstract class AbstractMovingOut3LevelItemsPanel : AbstractMovingOut3LevelPanel
	{
		private const float BUTTON_ALPHA_INACTIVE = 0.3f;

		// Inspector
		[SerializeField]
		private int _persistenceID = 0;

		// Properties
		public int PersistenceID { get { return this._persistenceID; } }
		
		// State
		private bool _readyToContinue = false;
		private GridMinigameItem[] _items = null;
		
		protected override void Start()
		{
			base.Start();

			// Cached once, so only items active at Start are later locked.
			this._items = GetComponentsInChildren<GridMinigameItem>();
		}

		protected override void Update()
		{
			base.Update();

			if (!this._contentNode.IsActiveNode)
			{
				return;
			}
			
			if (this._tray == null || !this._tray.IsGridValid)
			{
				return;
			}
			
			// The flag makes SetState run only when the state changes, not every frame.
			if (!this._readyToContinue)
			{
				if (this._tray.TrayedItemCount > 0)
				{
					this._readyToContinue = true;
					NextButton.SetState(NavButtonState.Visible);
				}
			}
			else
			{
				if (this._tray.TrayedItemCount == 0)
				{
					this._readyToContinue = false;
					NextButton.SetState(NavButtonState.Disabled);
				}
			}
		}

		public void SendAnalyticEvent()
		{
			List<string> itemsMoved =
				GetComponentsInChildren<GridMinigameItem>()
				.Where(item => item.CurrentGridID == "TRAY")
				.Select(i => i.PersistenceID.ToString()).ToList();
			
			AnalyticsManager.OnMovingOutPanelComplete(name, itemsMoved);
		}

		protected override void OnNodeStart()
		{
			base.OnNodeStart();
			
			this._tray.Setup(true);
			
			NextButton.SetState(NavButtonState.Disabled);
			// The button belongs to the level and is shared by the panels, so OnNextPressed
			// removes this handler again.
			NextButton.OnClickEvent += OnNextPressed;
		}

		private void OnNextPressed()
		{
			if (!this._readyToContinue)
			{
				return;
			}
			
			_contentNode.CompleteNode();
			NextButton.OnClickEvent -= OnNextPressed;
			NextButton.SetState(NavButtonState.Disabled);

			foreach (GridMinigameItem item in this._items)
			{
				item.DisableInput();
			}
		}

		protected override void OnNodeComplete()
		{
			base.OnNodeComplete();
			
			foreach (GridMinigameItem item in _items)
			{
				item.SetInputEnabled(false);
			}
			
			SendAnalyticEvent();
			this._tray.Flush();
		}
	}
}
