/*
 * Social panel. Each minigame interaction pumps the bar and counts toward _requiredInteractions,
 * which is 6 by default. Once the count is reached, the end sequence runs: CompleteGame, a
 * half-second wait, hiding the bar, another half second, then completing the node. The bar is
 * shown and the game is started one frame after panel start.
 */
using UnityEngine;

using System.Collections;

using Levels.Minigames.Social;

namespace Levels.Faded
{
    public class FadedLevelPanelTrainNight : AbstractFadedLevelInteractivePanel
    {
        private const float BAR_LERP_SPEED = 10f;

        #region Panel

        [SerializeField]
        private Minigames.MinigameProgressBar _bar;

        [SerializeField]
        private SocialMinigame _game;

        #endregion

        #region Minigame

        [Header("Minigame")]
        [SerializeField]
        private int _requiredInteractions = 6;

        #endregion

        #region Private Properties

        private int _interactionCount;

        #endregion

        #region AbstractFadedLevelPanel Implementation

        protected override void Awake()
        {
            base.Awake();

            _game.OnInteractionEvent += OnInteraction;
        }

        protected override void Update()
        {
            base.Update();

            // For example, 3 of 6 interactions gives a target of 0.5, and the bar closes
            // LocalDeltaTime * 10 of the remaining gap each frame.
            _bar.Value = Mathf.Lerp(_bar.Value, _interactionCount / (float)_requiredInteractions, (LocalDeltaTime * BAR_LERP_SPEED));
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();

            StartCoroutine(coroutine_Start());
        }
        #endregion

        #region Event Handling

        private void OnInteraction()
        {
            _interactionCount++;
            _bar.Pump();

            // With the default of 6, completion starts on the sixth interaction.
            if (_interactionCount >= _requiredInteractions)
            {
                StartCoroutine(coroutine_Complete());
            }
        }

        #endregion

        #region Minigame Transitioning

        private IEnumerator coroutine_Start()
        {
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
