/*
 * Completes the closet panel once each item in _hisItems is untouched and sits in STORAGE or TRAY;
 * other child items are not checked.
 */
using Levels.Minigames.Shelf;
using UnityEngine;

namespace Levels.Moving.Out
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingOut2LevelPanelCloset : AbstractMovingLevelItemPanel
    {
        [Space(10f)]
        [SerializeField]
        private ShelfMinigameItem[] _hisItems;
        
        protected override void CheckComplete()
        {
            base.CheckComplete();

            // Stays true for an empty _hisItems, which completes the panel as soon as the base
            // class's one-second delay has passed.
            bool complete = true;

            foreach (ShelfMinigameItem item in _hisItems)
            {
                if (item.IsBeingTouched)
                {
                    complete = false;
                }
                else if (item.ShelfID != "STORAGE" && item.ShelfID != "TRAY")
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
