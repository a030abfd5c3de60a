/*
 * Food panel. The bar tracks food interactions against the game's total interaction count, and
 * each interaction pumps the bar. The panel finishes on the minigame's own complete event rather
 * than on a local count. The end sequence calls CompleteGame, waits half a second, hides the bar,
 * waits another half second, and completes the node.
 */
using UnityEngine;

using System.Collections;

using Levels.Minigames.Food;

namespace Levels.Faded
{
    public class FadedLevelPanelDinner : AbstractFadedLevelInteractivePanel
    {
        private const float BAR_LERP_SPEED = 10f;

        #region Serialized

        [Header("Visual Elements")]
        [SerializeField]
        private Minigames.MinigameProgressBar _bar;
        [SerializeField]
        private FoodMinigame _game;

        #endregion

        #region Private Properties

        private int _totalInteractionCount;
        private int _interactionCount;

        #endregion

        #region AbstractFadedLevelPanel.OnCompleteEvent Implementation

        protected override void Awake()
        {
            base.Awake();

            _game.OnCompleteEvent += OnComplete;
            _game.OnFoodInteractionEvent += OnFoodInteraction;
        }

        #endregion
        
        protected override void Start()
        {
            base.Start();

            // Read at Start and used as the denominator of the bar ratio in Update.
            _totalInteractionCount = _game.TotalInteractionCount;
        }

        protected override void Update()
        {
            base.Update();

            // For example, 3 of 12 interactions gives a target of 0.25, and the bar closes
            // LocalDeltaTime * 10 of the gap each frame.
            _bar.Value = Mathf.Lerp(_bar.Value, _interactionCount / (float)_totalInteractionCount, (LocalDeltaTime * BAR_LERP_SPEED));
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

        #region Game Event Handling

        private void OnFoodInteraction(FoodMinigameItem item)
        {
            _bar.Pump();
            _interactionCount++;
        }

        #endregion

        #region Private Methods

        private IEnumerator coroutine_Start()
        {
            // Waits one frame after panel start, then shows the bar and starts the game.
            yield return null;

            _bar.Show();
            _game.StartGame();
        }

        private IEnumerator coroutine_Complete()
        {
            _game.CompleteGame();

            yield return WaitForSeconds(0.5f);

            _bar.Hide();

            yield return WaitForSeconds(0.5f);

            CompleteContentNode();
        }

        #endregion
    }
}
