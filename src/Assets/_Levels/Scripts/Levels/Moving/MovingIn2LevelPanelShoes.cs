/*
 * Completes the shoes panel when every row holds at least three items, the tray is empty and all
 * items are shelved and idle. It also switches the level camera to orthographic when the panel
 * starts.
 */
using Levels.Minigames.Shelf;
using UnityEngine;

namespace Levels.Moving.In
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingIn2LevelPanelShoes : AbstractMovingLevelItemPanel
    {
        [Header("Shoes")]
        [SerializeField]
        private ShelfMinigame[] _rows;

        protected override void OnPanelStart()
        {
            base.OnPanelStart();
            LevelCamera.Instance.Camera.orthographic = true;
        }

        protected override void CheckComplete()
        {
            base.CheckComplete();
            // Starts true, so an empty _rows array leaves completion to the tray and shelving
            // checks alone.
            bool rowsFull = true;
            foreach (ShelfMinigame row in _rows)
            {
                if (row.ItemCount < 3)
                {
                    rowsFull = false;
                }
            }
            if (_tray.TrayedItemCount > 0)
            {
                rowsFull = false;
            }
            if (!AllItemsAreShelved)
            {
                return;
            }
            if (rowsFull)
            {
                CompletePanel();
            }
        }
    }
}
