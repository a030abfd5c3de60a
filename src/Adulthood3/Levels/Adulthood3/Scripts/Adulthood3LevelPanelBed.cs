/*
 * Runs the eating panel. A food minigame reports each bite, which pumps the progress bar, fires
 * the eating trigger on the character and shrinks the food item away. The bar fills toward bites
 * divided by the game's total interaction count, while completion waits for the game's own
 * complete event. Separately, a looping coroutine started in Start switches between shadow images
 * at random intervals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Levels.Minigames;
using Levels.Minigames.Food;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Adulthood3
{
    public class Adulthood3LevelPanelBed : AbstractAdulthood3LevelInteractivePanel
    {
        private const float BAR_LERP_SPEED = 10f;

        #region Inspector
        [Header("Game")]
        [SerializeField]
        private MinigameProgressBar _bar;
        [SerializeField]
        private FoodMinigame _game;

        [Header("Visuals")]
        [SerializeField]
        private Animator _florenceAnimator;
        [SerializeField]
        private Image[] _shadows;
        #endregion

        private int _totalInteractionCount;
        private int _interactionCount;

        protected override void Awake()
        {
            base.Awake();
            _game.OnCompleteEvent += OnComplete;
            _game.OnFoodInteractionEvent += OnFoodInteraction;
        }

        protected override void Start()
        {
            base.Start();
            // Start runs after every Awake, so the count is read once the minigame's Awake has
            // run. If the total were zero, the bar target would be a float division by zero.
            _totalInteractionCount = _game.TotalInteractionCount;
            StartCoroutine(coroutine_Shadows());
        }

        protected override void Update()
        {
            base.Update();
            _bar.Value = Mathf.Lerp(_bar.Value, _interactionCount / (float) _totalInteractionCount, LocalDeltaTime * BAR_LERP_SPEED);
        }
        protected override void OnPanelStart()
        {
            base.OnPanelStart();
            StartCoroutine(coroutine_Start());
        }
        private void OnComplete()
        {
            StartCoroutine(coroutine_Complete());
        }

        private void OnFoodInteraction(FoodMinigameItem item)
        {
            _bar.Pump();
            _florenceAnimator.SetTrigger("OnEat");
            _interactionCount++;
            // Scales the item from full size to zero over 0.35 s with a back-in curve, which first
            // grows slightly before collapsing.
            Easing.TweenScale(item.transform, Vector3.one, Vector3.zero, 0.35f, Easing.Type.BackIn);
        }

        #region Coroutines
        private IEnumerator coroutine_Shadows()
        {
            int currentShadow = 0;
            // Never ends on its own and keeps running until the object is disabled or destroyed.
            // After each wait of 0.2 to 4 seconds, it hides all shadows and shows one, chosen by
            // wrapping the counter with Mathf.Repeat.
            while (true)
            {
                yield return WaitForSeconds(UnityEngine.Random.Range(0.2f, 4f));
                foreach (Image shadow in _shadows)
                {
                    shadow.gameObject.SetActive(false);
                }
                _shadows[(int) Mathf.Repeat(currentShadow, _shadows.Length - 1)].gameObject.SetActive(true);
                currentShadow++;
            }
        }

        private IEnumerator coroutine_Start()
        {
            yield return null;
            _bar.Show();
            _game.StartGame();
        }

        private IEnumerator coroutine_Complete()
        {
            // The game completes first, the bar hides half a second later, and the node completes
            // after another half second.
            _game.CompleteGame();
            yield return WaitForSeconds(0.5f);
            _bar.Hide();

            yield return WaitForSeconds(0.5f);
            CompleteContentNode();
        }
        #endregion
    }
}
