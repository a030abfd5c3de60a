/*
 * Grid that stacks items dropped onto the tray. Accepted items go to the front of a list and lose
 * their colliders. Every LateUpdate pulls each item toward a slot below the grid's position, with
 * the newest on top. During a drag preview the item is drawn enlarged, partway toward the grid.
 * Freeze stops all further adding and removing, and ItemCount gives the list size the desk panel
 * compares against.
 */
using System.Collections.Generic;
using Levels.Minigames.Grid;
using UnityEngine;

namespace Levels.MoveOn
{

    public class MoveOnLevelPanelDeskTrayGrid : AbstractGridMinigameGrid
    {
        private const float ITEM_SCALE_PLACED = 1f;
        private const float ITEM_SCALE_PREVIEW = 1.2f;

        public override string GridID
        {
            get { return "TRAY"; }
        }

        public override int GridPriority
        {
            get { return 1; }
        }

        public override int ItemCount
        {
            get { return _items.Count; }
        }

        private List<GridMinigameItem> _items = new List<GridMinigameItem>();

        private bool _frozen;

        protected override void LateUpdate()
        {
            base.LateUpdate();

            // The anchor sits 0.01 in front of the grid on z.
            Vector3 anchor = new Vector3(
                transform.position.x,
                transform.position.y,
                transform.position.z - 0.01f
            );

            for (int i = 0; i < _items.Count; ++i)
            {
                GridMinigameItem item = _items[i];

                // Slot i sits 0.085 below the anchor plus 0.17 per index; index 0 is the newest,
                // so with three items the oldest sits 0.425 below.
                Vector3 anchorPosition =
                    anchor - new Vector3(0f, (85f / 1000f) + 170f / 1000f * i, 0f);

                // Each frame covers a fraction LocalDeltaTime × 10 of the remaining distance, so
                // items glide in; at 0.05 s that fraction is 0.5.
                anchorPosition = Vector3.Lerp(item.transform.position, anchorPosition, LocalDeltaTime * 10f);
                // Sorting order 10000 - i draws newer items above older ones; previews use 10001
                // to sit above every placed item.
                item.SetPlacedProperties(anchorPosition, ITEM_SCALE_PLACED, 10000 - i);
            }
        }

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

            UpdateItemPreviewState(item, position);
        }

        public override bool CanItemBeAdded(GridMinigameItem item, Vector3 position)
        {
            // The base result is discarded; acceptance depends only on the frozen flag and the
            // item's CanTray.
            base.CanItemBeAdded(item, position);

            if (_frozen)
            {
                return false;
            }

            return item.CanTray;
        }

        public override void AddItem(GridMinigameItem item, Vector3 position)
        {
            base.AddItem(item, position);

            if (_frozen)
            {
                return;
            }

            if (!_items.Contains(item))
            {
                // Inserting at 0 gives the newest item slot 0; the Contains check keeps an item
                // from being listed twice.
                _items.Insert(0, item);
            }

            item.GetComponentInChildren<Collider2D>().enabled = false;
        }

        public override void RemoveItem(GridMinigameItem item)
        {
            base.RemoveItem(item);

            if (_frozen)
            {
                return;
            }

            if (_items.Contains(item))
            {
                _items.Remove(item);
            }
        }

        private void UpdateItemPreviewState(GridMinigameItem item, Vector3 position)
        {
            Vector3 pos = position;
            // The preview keeps the pointer's z but moves x and y only 30% of the way from the
            // grid toward the pointer.
            pos.x = Mathf.Lerp(transform.position.x, position.x, 0.3f);
            pos.y = Mathf.Lerp(transform.position.y, position.y, 0.3f);
            item.SetPreviewProperties(pos, ITEM_SCALE_PREVIEW, 10001);
        }

        public void Freeze()
        {
            _frozen = true;
        }
    }

}
