/*
 * Completes the kitchen panel when no items remain in the tray and all child items are shelved and
 * idle, polled every frame by the base class.
 */
using Levels.Minigames.Shelf;
using UnityEngine;

namespace Levels.Moving.In
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingIn2LevelPanelKitchen : AbstractMovingLevelItemPanel
    {
        [Header("Kitchen")]
        [SerializeField]
        private ShelfMinigame[] _kitchenShelves;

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
