/*
 * Stacks items dropped on the tray in a vertical column under the grid's position, with the newest
 * item at the top. _items keeps the newest item at index 0; every Update moves each item a step
 * toward its slot and gives it the value 10000 - index, so earlier list entries get higher values.
 * While an item is being dragged over the grid, all three preview callbacks pull it 30% of the way
 * from the grid toward the pointer at a larger scale. Freeze is one-way: afterwards the grid
 * accepts no new items and ignores adds and removes.
 */
using System.Collections.Generic;
using Puzzles.Box;
using Levels.Minigames.Grid;
using UnityEngine;
using UnityEngine.Events;

namespace Levels.MovingOut3
{
    public class MovingOut3LevelBoxTrayGrid : AbstractGridMinigameGrid
    {
        private const float ITEM_SCALE_PLACED = 1f;
        /// <summary>
        /// Preview scale is 20% larger than the placed scale of 1.
        /// </summary>
        private const float ITEM_SCALE_PREVIEW = 1.2f;

        /// <summary>
        /// Set only by Freeze and never cleared, so freezing is permanent for this grid.
        /// </summary>
        private bool _frozen;
        /// <summary>
        /// Index 0 is the newest item, because AddItem inserts at the front.
        /// </summary>
        private List<GridMinigameItem> _items = new List<GridMinigameItem>();

        #region Events

        #endregion

        #region Properties

        public override string GridID {
            get { return "TRAY"; }
        }

        public override int GridPriority {
            get { return 1; }
        }

        public override int ItemCount
        {
            get { return _items.Count; }
        }

        #endregion

        #region Init

        #endregion

        #region Updates

        protected override void Update()
        {
            base.Update();

            // The stack's anchor point sits 0.01 lower in z than the grid.
            var center = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.01f);
            for (var i = 0; i < _items.Count; i++)
            {
                var item = _items[i];
                // Slot i lies 0.085 + 0.17 * i below the anchor, so the first item is half a step
                // down and each further item one 0.17 step lower; i = 2 gives 0.425.
                var position = center - new Vector3(0, 0.085f + 0.17f * i, 0);
                // Moves a fraction LocalDeltaTime * 10 of the remaining distance each frame, e.g.
                // 0.16 at a 0.016 s step; Vector3.Lerp clamps that fraction at 1, so a step of 0.1
                // s or more snaps the item straight to its slot.
                var lerp = Vector3.Lerp(item.transform.position, position, LocalDeltaTime * 10);

                // 10000 - i gives the first list entry, which is the newest item, the largest
                // value of the placed items.
                item.SetPlacedProperties(lerp, ITEM_SCALE_PLACED, 10000 - i);
            }
        }

        #endregion

        #region Preview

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

        public override void OnItemPreviewEnd(GridMinigameItem item, Vector3 position)
        {
            base.OnItemPreviewEnd(item, position);

            // Ending a preview also repositions the item at the preview point, just as beginning
            // and moving a preview do.
            UpdateItemPreviewState(item, position);
        }

        #endregion

        #region Item Methods

        public override bool CanItemBeAdded(GridMinigameItem item, Vector3 position)
        {
            // The base result is discarded; the answer depends only on the freeze state and the
            // item's CanTray flag.
            base.CanItemBeAdded(item, position);

            if (_frozen)
                return false;

            return item.CanTray;
        }

        public override void AddItem(GridMinigameItem item, Vector3 position)
        {
            // The base call runs even when frozen; only this grid's own list is protected by the
            // freeze.
            base.AddItem(item, position);

            if (_frozen)
                return;

            // A duplicate add is ignored. A new item goes to the front, pushing every existing
            // item down by one slot on the next Updates.
            if (!_items.Contains(item))
            {
                _items.Insert(0, item);
            }
        }

        public override void RemoveItem(GridMinigameItem item)
        {
            base.RemoveItem(item);

            // While frozen, removed items stay in the list and keep being positioned in the stack.
            if (_frozen)
                return;

            if (_items.Contains(item))
            {
                _items.Remove(item);
            }
        }

        private void UpdateItemPreviewState(GridMinigameItem item, Vector3 position)
        {
            // Keeps the pointer's z and moves x and y 30% of the way from the grid to the pointer;
            // grid x 0 and pointer x 1 give x 0.3.
            var target = position;
            target.x = Mathf.Lerp(transform.position.x, position.x, 0.3f);
            target.y = Mathf.Lerp(transform.position.y, position.y, 0.3f);

            // 10001 is one above the first placed item's 10000, so a previewed item gets a higher
            // value than any item in the stack.
            item.SetPreviewProperties(target, ITEM_SCALE_PREVIEW, 10001);
        }

        #endregion

        public void Freeze()
        {
            _frozen = true;
        }

    }
}
