/*
 * Collects the FoodMinigameItem children under this object, totals their interaction counts and
 * relays their clicks. Each item raises its own event on click. OnFoodInteraction rate-limits
 * these, tells the item to advance, forwards it through OnFoodInteractionEvent, and raises
 * OnCompleteEvent once every item reports complete. Items are collected only in Awake, so children
 * added later are not tracked.
 */
using UnityEngine;
using System.Collections;
using RektTransform;

namespace Levels.Minigames.Food
{
    public class FoodMinigame : AbstractMonoBehaviour
    {
        #region Public Variables

        public event System.Action<FoodMinigameItem> OnFoodInteractionEvent;
        public event System.Action OnCompleteEvent;

        private FoodMinigameItem[] _foodItems = null;
        private RectTransform _rectTransform;
        private Vector2 _startPosition;
        private float _lastInteractionTime;

        /// <summary>
        /// The sum of each item's TotalInteractions, counted once in Awake.
        /// </summary>
        public int TotalInteractionCount { private set; get; }

        #endregion

        protected override void Awake()
        {
            base.Awake();

            _rectTransform = GetComponent<RectTransform>();
            _startPosition = _rectTransform.anchoredPosition;

            // Cache.
            _foodItems = gameObject.GetComponentsInChildren<FoodMinigameItem>();

            foreach (FoodMinigameItem foodItem in _foodItems)
            {
                foodItem.OnInteractionEvent += OnFoodInteraction;

                TotalInteractionCount += foodItem.TotalInteractions;
            }
        }

        #region Interactions

        private void OnFoodInteraction(FoodMinigameItem item)
        {
            // A click within 0.2 s of the last accepted one, on any item, is dropped, and that
            // item does not advance.
            if (Time.time - _lastInteractionTime < 0.2f)
            {
                return;
            }
            _lastInteractionTime = Time.time;

            // The item advances only here, so the parent decides which clicks count.
            item.ConfirmInteraction();

            if (OnFoodInteractionEvent != null)
            {
                OnFoodInteractionEvent(item);
            }

            // All items are checked after each accepted interaction, so completion fires on the
            // interaction that finishes the last one.
            foreach (FoodMinigameItem foodItem in _foodItems)
            {
                if (foodItem.IsComplete == false)
                {
                    return;
                }
            }

            // Notify others.
            if (OnCompleteEvent != null)
            {
                OnCompleteEvent();
            }
        }

        #endregion

        #region Start / Stop

        public void StartGame()
        {
        }

        public void CompleteGame()
        {
        }

        #endregion

        private void Shake()
        {
            // Any shake already running is stopped first, so a new shake restarts from the start
            // position.
            StopAllCoroutines();
            StartCoroutine(coroutine_Shake());
        }

        private IEnumerator coroutine_Shake()
        {
            float duration = 0.15f;
            float t = 0;
            while (t < duration)
            {
                float val = t / duration;
                // Jitter of up to 10 units per axis shrinks linearly to zero over 0.15 s, and the
                // position is then reset exactly.
                _rectTransform.anchoredPosition = _startPosition + new Vector2(Random.Range(-10f, 10f), Random.Range(-10f, 10f)) * (1 - val);

                t += LocalDeltaTime;
                yield return null;
            }

            _rectTransform.anchoredPosition = _startPosition;
            yield return null;
        }
    }
}
