/*
 * Completes the closet panel once the tray holds no items and every child item is shelved and
 * idle, checked each frame after the base class's one-second delay.
 */
using Levels.Minigames.Shelf;
using UnityEngine;

namespace Levels.Moving.In
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingIn2LevelPanelCloset : AbstractMovingLevelItemPanel
    {
        [Header("Closet")]
        [SerializeField]
        private ShelfMinigame _pole;

        protected override void CheckComplete()
        {
            base.CheckComplete();
            if (_tray.TrayedItemCount > 0)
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
