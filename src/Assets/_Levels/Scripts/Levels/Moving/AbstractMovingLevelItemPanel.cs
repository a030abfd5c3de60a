/*
 * Base for panels in which items are sorted onto shelves. It gathers the child shelves and items
 * and configures the shared tray from serialized settings when the panel starts; from then on it
 * calls CheckComplete every frame. Subclasses decide completion in CheckComplete and call
 * CompletePanel. CompletePanel notifies the tray and every shelf, runs OnPanelComplete and
 * completes the content node.
 */
using Levels.Minigames.Shelf;
using UnityEngine;

namespace Levels.Moving
{
    public abstract class AbstractMovingLevelItemPanel : AbstractMovingLevelPanel
    {
        [Header("Tray")]
        [SerializeField]
        private bool _showTray = true;
        [SerializeField]
        private int _traySlots = 2;
        [SerializeField]
        private bool _showStorage = true;
        [SerializeField]
        private ShelfMinigameItem[] _trayedItems;

        private const float MIN_COMPLETE_TIME = 1f;

        /// <summary>
        /// True when no child item is off a shelf or still busy; also true when the panel has no
        /// items.
        /// </summary>
        public bool AllItemsAreShelved
        {
            get
            {
                foreach (ShelfMinigameItem item in _childItems)
                {
                    if (!item.IsShelvedAndIdle)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        protected ShelfMinigameTray _tray;
        protected ShelfMinigame[] _childShelves;
        protected ShelfMinigameItem[] _childItems;
        protected bool _isComplete;

        private float _startTime;

        protected override void Awake()
        {
            // The tray is looked up across the whole scene rather than among this panel's
            // children.
            _tray = FindObjectOfType<ShelfMinigameTray>();
            base.Awake();
            // MaxValue makes Time.time - _startTime hugely negative, so the time check in Update
            // fails until OnPanelStart records a real start time.
            _startTime = float.MaxValue;
            _childShelves = GetComponentsInChildren<ShelfMinigame>(true);
            _childItems = GetComponentsInChildren<ShelfMinigameItem>(true);
        }

        protected override void Update()
        {
            base.Update();
            if (!_isStarted)
            {
                return;
            }
            if (_isComplete)
            {
                return;
            }
            // Completion is not checked during the first second after the panel starts.
            if (Time.time - _startTime < MIN_COMPLETE_TIME)
            {
                return;
            }

            CheckComplete();
        }

        protected virtual void CheckComplete()
        {
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();
            _startTime = Time.time;

            _tray.Setup(_showTray, _showStorage, _traySlots, _trayedItems);
        }

        protected void CompletePanel()
        {
            // Repeat calls return here, so the tray, the shelves and the node are each completed
            // once.
            if (_isComplete)
            {
                return;
            }

            _isComplete = true;

            _tray.OnComplete();

            foreach (ShelfMinigame shelf in _childShelves)
            {
                shelf.OnComplete();
            }

            OnPanelComplete();
            _contentNode.CompleteNode();
        }

        protected virtual void OnPanelComplete()
        {
        }
    }
}
