/*
 * Completes the map panel when the bottom shelf holds an item and all items are shelved and idle.
 * Completion then swaps the scene to its finished state: the map, both shelves and the empty bin
 * are hidden and the full bin is shown. The nav button appears a second later.
 */
using System.Collections;
using Levels.Minigames.Shelf;
using UnityEngine;

namespace Levels.Moving.In
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingIn2LevelPanelMap : AbstractMovingLevelItemPanel
    {
        [Header("Bin")]
        [SerializeField]
        private ShelfMinigame _shelfTop;
        [SerializeField]
        private ShelfMinigame _shelfBottom;

        [Space(5f)]
        [SerializeField]
        private ShelfMinigameItem _map;

        [Space(5f)]
        [SerializeField]
        private GameObject _binEmpty;
        [SerializeField]
        private GameObject _binFull;

        [Header("Navigation")]
        [SerializeField]
        private NavButton _navButton;

        protected override void Start()
        {
            base.Start();
            // Hidden immediately, so the button first appears through coroutine_FadeIn after
            // completion.
            _navButton.SetStateImmediate(NavButtonState.Hidden);
        }

        protected override void CheckComplete()
        {
            base.CheckComplete();
            if (_shelfBottom.ItemCount > 0 && AllItemsAreShelved)
            {
              CompletePanel();
            }
        }

        /// <summary>
        /// Runs from CompletePanel after the tray and shelves have been notified and before the
        /// content node completes.
        /// </summary>
        protected override void OnPanelComplete()
        {
            base.OnPanelComplete();
            _map.gameObject.SetActive(false);
            _shelfTop.gameObject.SetActive(false);
            _shelfBottom.gameObject.SetActive(false);
            _binEmpty.SetActive(false);
            _binFull.SetActive(true);
            StartCoroutine(coroutine_FadeIn());
        }

        private IEnumerator coroutine_FadeIn()
        {
            yield return WaitForSeconds(1f);
            _navButton.SetState(NavButtonState.Visible);
        }
    }
}
