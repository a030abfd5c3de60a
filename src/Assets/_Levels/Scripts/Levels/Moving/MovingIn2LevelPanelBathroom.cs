/*
 * Completes the bathroom panel once the cup holds at least one item, the tray and storage are both
 * empty, and every item is shelved and idle; the base Update runs these checks each frame.
 */
using Levels.Minigames.Shelf;
using UnityEngine;

namespace Levels.Moving.In
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingIn2LevelPanelBathroom : AbstractMovingLevelItemPanel
    {
        [Header("Bathroom")]
        [SerializeField]
        private ShelfMinigame _cup;

        protected override void CheckComplete()
        {
            base.CheckComplete();
            if (_cup.ItemCount < 1)
            {
                return;
            }
            if (_tray.TrayedItemCount > 0)
            {
                return;
            }
            if (_tray.StorageItemCount > 0)
            {
                return;
            }
            if (!AllItemsAreShelved)
            {
                return;
            }
            CompletePanel();
        }
    }
}
