/*
 * Shows one of two child objects depending on whether the required GridMinigameItem is settled:
 * placed in a grid, not in storage or the tray, and not being touched. Awake applies the starting
 * unplaced look, and Update recomputes the flag every frame but switches the objects only when it
 * changes.
 */
using Levels.Minigames.Grid;

namespace Levels.Moving
{
	using UnityEngine;

	[RequireComponent(typeof(GridMinigameItem))]
	public class MovingLevelItemStateSwitcher : AbstractMonoBehaviour
	{
		[SerializeField]
		private GameObject _placed = null;
		[SerializeField]
		private GameObject _other = null;

		private bool _isPlaced = false;
		
		private GridMinigameItem _item = null;

		protected override void Awake()
		{
			base.Awake();

			this._item = this.GetComponent<GridMinigameItem>();
			
			UpdateState();
		}

		protected override void Update()
		{
			base.Update();

			bool oldState = this._isPlaced;
			
			this._isPlaced = false;
			if (this._item.IsPlaced && !this._item.IsStorred && !this._item.IsTrayed && !this._item.IsBeingTouched)
			{
				this._isPlaced = true;
			}
			
			if (oldState != this._isPlaced)
			{
				UpdateState();
			}
		}

		private void UpdateState()
		{
			this._other.SetActive(!this._isPlaced);
			this._placed.SetActive(this._isPlaced);
		}
	}
}
