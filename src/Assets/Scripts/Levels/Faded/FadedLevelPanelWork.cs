/*
 * Typing panel. Each solved selection in the work minigame counts as a match toward
 * _requiredMatches, which is 4 by default, and the bar shows the ratio of matches to that number.
 * Every interaction switches the typing Boiler on and schedules it off 0.3 s later. Reaching the
 * required matches runs the same end sequence as the other minigame panels.
 */
using UnityEngine;

using System.Collections;

using Levels.Minigames.Work;

namespace Levels.Faded
{
    public class FadedLevelPanelWork : AbstractFadedLevelInteractivePanel
    {
        private const float BAR_LERP_SPEED = 10f;

        #region Serialized

        [Header("Game")]
        [SerializeField]
        private Minigames.MinigameProgressBar _bar;
        [SerializeField]
        private WorkMinigame _workGame;

        [Header("Visual Components")]
        [SerializeField]
        private Boiler _typingBoiler;

        #endregion

        #region Puzzle

        private int _matches;
        [SerializeField]
        private int _requiredMatches = 4;

        #endregion

        #region AbstractLevelFadedPanel Implementation

        protected override void Awake()
        {
            base.Awake();

            _workGame.OnSelectionSolved += OnSelectionSolved;
            _workGame.OnInteractionEvent += OnInteraction;
            // The Boiler starts disabled and is only switched on by interactions.
            _typingBoiler.enabled = false;
        }

        private void OnInteraction()
        {
            _typingBoiler.enabled = true;
            TimeDelayedCallback(0.3f, () => _typingBoiler.enabled = false);
        }

        protected override void Update()
        {
            base.Update();

            // For example, 1 of 4 matches gives a target of 0.25, approached by LocalDeltaTime *
            // 10 of the gap each frame.
            _bar.Value = Mathf.Lerp(_bar.Value, _matches / (float)_requiredMatches, (LocalDeltaTime * BAR_LERP_SPEED));
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();

            StartCoroutine(coroutine_Start());
        }


        #endregion

        #region Game Event Handling

        private void OnSelectionSolved()
        {
            _matches++;
            _bar.Pump();

            if (_matches >= _requiredMatches)
            {
                StartCoroutine(coroutine_Complete());
            }
        }

        #endregion

        #region Minigame Transistioning

        private IEnumerator coroutine_Start()
        {
            // Waits one frame after panel start before showing the bar and starting the game.
            yield return null;

            _bar.Show();
            _workGame.StartGame();
        }

        private IEnumerator coroutine_Complete()
        {
            _workGame.CompleteGame();

            yield return WaitForSeconds(0.5f);

            _bar.Hide();

            yield return WaitForSeconds(0.5f);

            CompleteContentNode();
        }

        #endregion
    }
}
