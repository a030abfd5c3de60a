/*
 * Panel where the map item has to be moved from the top grid into the bottom grid, which serves as
 * the bin. Update polls both grids and completes the node once the bottom grid holds an item, the
 * top grid holds none and the map is no longer being touched. Completion hides the map and both
 * grids, swaps the empty bin for the full one and shows the nav button one second later.
 */
using System.Collections;
using Levels.Minigames.Grid;
using UnityEngine;

namespace Levels.MovingOut3
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingOut3LevelPanelMap : AbstractMovingOut3LevelPanel
    {
        [Header("Bin")]
        [SerializeField]
        private GridMinigame _gridTop;
        [SerializeField]
        private GridMinigame _gridBottom;

        [Space(5)]
        [SerializeField]
        private GridMinigameItem _map;

        [Space(5)]
        [SerializeField]
        private GameObject _binEmpty;
        [SerializeField]
        private GameObject _binFull;

        [Header("Navigation")]
        [SerializeField]
        private NavButton _navButton;

        /// <summary>
        /// Guards Update so the node is completed only once.
        /// </summary>
        private bool _complete;

        protected override void Start()
        {
            base.Start();

            _navButton.SetStateImmediate(NavButtonState.Hidden);
        }

        protected override void Update()
        {
            base.Update();

            if (_complete)
                return;

            // Requiring the map to be released keeps the node from completing while it is still
            // being dragged over the bin.
            if (_gridBottom.ItemCount > 0 && _gridTop.ItemCount < 1 && !_map.IsBeingTouched)
            {
                _complete = true;
                _contentNode.CompleteNode();
            }
        }

        protected override void OnNodeComplete()
        {
            base.OnNodeComplete();

            _map.gameObject.SetActive(false);
            _gridTop.gameObject.SetActive(false);
            _gridBottom.gameObject.SetActive(false);

            _binEmpty.SetActive(false);
            _binFull.SetActive(true);

            // The nav button stays hidden during the bin swap and appears only after the
            // coroutine's one-second wait.
            StartCoroutine(coroutine_FadeIn());
        }

        private IEnumerator coroutine_FadeIn()
        {
            yield return WaitForSeconds(1f);

            _navButton.SetState(NavButtonState.Visible);
        }
    }
}
