/*
 * Keeps a toothbrush item's sprites on the item's sorting order and shows its shelved object only
 * while the item's shelf-or-preview ID is bathroom.
 */
using Levels.Minigames.Shelf;
using UnityEngine;

namespace Levels.Moving
{
    [RequireComponent(typeof(ShelfMinigameItem))]
    public class MovingLevelItemToothbrush : AbstractMonoBehaviour
    {
        [SerializeField]
        private GameObject _unshelved;
        [SerializeField]
        private GameObject _shelved;

        private bool _placed;
        private ShelfMinigameItem _item;
        private SpriteRenderer[] _renderers;

        protected override void Awake()
        {
            base.Awake();
            _item = GetComponent<ShelfMinigameItem>();
            _item.OnSortingOrderChangeEvent += OnSortingOrderChanged;
            _renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
            // _placed is still false here, so the unshelved object is shown until the item first
            // reaches the bathroom shelf.
            UpdateShelved();
        }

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
            bool placed = _placed;
            _placed = _item.ShelfOrPreviewID == "bathroom";
            // The objects are toggled only when the placed state changes, not every frame.
            if (placed != _placed)
            {
                UpdateShelved();
            }
        }

        private void UpdateShelved()
        {
            _shelved.SetActive(_placed);
            _unshelved.SetActive(!_placed);
        }
    }
}
