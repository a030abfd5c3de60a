/*
 * Runs a typing work minigame panel. The panel starts the WorkMinigame when it begins, flashes a
 * typing overlay with a sound on each interaction, and counts solved selections. Once
 * _requiredMatches selections are solved, it blocks input, completes the game, fades the game out
 * and shows the nav button.
 */
namespace Levels.WakeUp {
    using UnityEngine;
    using Levels.Minigames.Work;
    using Levels.Minigames.Work.Items;
    using Levels.Minigames.Work.Stores;
    using System.Collections;
    public class WakeUpLevelPanelMoney : AbstractWakeUpLevelPanel {
        private const string BGM_VOLUME_PROPERTY = "volume";

        [Header("Game")]
        [SerializeField]
        private WorkMinigame _workGame;
        [SerializeField]
        private int _requiredMatches = 4;

        [Header("Visual Components")]
        [SerializeField]
        private CanvasGroup _typingCanvasGroup;
        [SerializeField]
        private CanvasGroup _gameCanvasGroup;

        [Header("Button")]
        [SerializeField]
        private NavButton _button;
        [Header("Audio")]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _sfxTyping;

        private int _matches;

        protected override void Awake () {
            base.Awake();
            _workGame.OnSelectionSolved += OnSelectionSolved;
            _workGame.OnInteractionEvent += OnInteraction;
            // The typing overlay starts invisible and is only shown briefly by OnInteraction.
            _typingCanvasGroup.alpha = 0f;
        }

        protected override void OnPanelStart () {
            base.OnPanelStart();
            _workGame.StartGame();
        }

        /// <summary>
        /// Each interaction replays the typing sound and shows the overlay, with a callback hiding
        /// it again 0.3 seconds later.
        /// </summary>
        private void OnInteraction () {
            _sfxTyping.Play();
            _typingCanvasGroup.alpha = 1.0f;
            TimeDelayedCallback(0.3f, () => {
                _typingCanvasGroup.alpha = 0f;
            });
        }

        /*
        * Methods
        */

        private void OnSelectionSolved () {
            _matches++;
            if (_matches >= _requiredMatches) {
                StartCoroutine(coroutine_Complete());
            }
        }

        private IEnumerator coroutine_Complete () {
            // Raycasts are blocked first so no further selections land while the game completes
            // and fades out.
            _gameCanvasGroup.blocksRaycasts = false;
            _workGame.CompleteGame();
            // Half a second pause, then a half-second fade of the game canvas before the button
            // appears.
            yield return WaitForSeconds(0.5f);
            yield return Easing.TweenValue(1f, 0f, 0.5f, Easing.Type.Linear, (float value) => {
                _gameCanvasGroup.alpha = value;
            });
            _button.SetState(NavButtonState.Visible);
        }
    }
}
