/*
 * Keeps a clothes item's child sprites on the item's sorting order. Every frame it switches
 * between its shelved and unshelved child objects according to the shelf the item rests on or is
 * previewing.
 */
using Levels.Minigames.Shelf;
using UnityEngine;

namespace Levels.Moving
{
    [RequireComponent(typeof(ShelfMinigameItem))]
    public class MovingLevelItemClothes : AbstractMonoBehaviour
    {
        [SerializeField]
        private GameObject _unshelved;
        [SerializeField]
        private GameObject _shelved;

        private bool _forward;
        private ShelfMinigameItem _item;
        private SpriteRenderer[] _renderers;

        protected override void Awake()
        {
            base.Awake();
            _item = GetComponent<ShelfMinigameItem>();
            _item.OnSortingOrderChangeEvent += OnSortingOrderChanged;
            _renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
            UpdateShelved();
        }

        /// <summary>
        /// Applied to every renderer found in Awake, so the whole item draws at the sorting order
        /// the shelf item reports.
        /// </summary>
        private void OnSortingOrderChanged(int sortingOrder)
        {
            foreach (SpriteRenderer childSprite in _renderers)
            {
                childSprite.sortingOrder = sortingOrder;
            }
        }

        protected override void Update()
        {
            base.Update();
            UpdateShelved();
        }

        private void UpdateShelved()
        {
            // The unshelved look is the default. The shelved look is chosen when the item is
            // previewing the DEFAULT shelf, or sits untouched on a shelf whose shelf-or-preview ID
            // is DEFAULT.
            bool forward = true;
            if (_item.PreviewShelf != null && _item.PreviewShelf.ShelfID == "DEFAULT")
            {
                forward = false;
            }
            else if (_item.Shelf != null && !_item.IsBeingTouched && _item.ShelfOrPreviewID == "DEFAULT")
            {
                forward = false;
            }

            _shelved.SetActive(!_forward);
            _unshelved.SetActive(_forward);
            _forward = forward;
        }
    }
}
