/*
 * Completes the panel once every item in _hisItems is released and sits on the shelf with ID
 * "STORAGE" or "TRAY". A single item that is held or elsewhere blocks completion, and an empty
 * array completes the panel on its first check.
 */
namespace Levels.Moving.Out
{
	using UnityEngine;
	using Levels.Minigames.Shelf;
	using Daldavel.Audio;
	
	[RequireComponent(typeof(ContentNode))]
	public class MovingOut2LevelPanelKitchen : AbstractMovingLevelItemPanel
	{
		[SerializeField, Space(10f)]
		private ShelfMinigameItem[] _hisItems = default(ShelfMinigameItem[]);

		protected override void CheckComplete()
		{
			base.CheckComplete();
			
			bool complete = true;
			foreach (ShelfMinigameItem item in this._hisItems)
			{
				if (item.IsBeingTouched)
				{
					complete = false;
				}
				
				if (item.ShelfID != "STORAGE" && item.ShelfID != "TRAY")
				{
					complete = false;
				}
			}

			if (complete)
			{
				CompletePanel();
			}
		}
	}

}
