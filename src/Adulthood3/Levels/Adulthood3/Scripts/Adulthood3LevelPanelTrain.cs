/*
 * Runs the tram panel. Interactions from the social minigame fill the progress bar toward the
 * required count. Reaching that count completes the game, hides the bar half a second later and
 * completes the node half a second after that. From Awake on, a coroutine scrolls the blurred
 * background texture horizontally in a loop.
 */
using System.Collections;
using System.Collections.Generic;
using Levels.Minigames;
using Levels.Minigames.Social;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Adulthood3
{
    [RequireComponent(typeof(ContentNode))]
    public class Adulthood3LevelPanelTrain : AbstractAdulthood3LevelInteractivePanel
    {
        #region Constants
        private const float BAR_LERP_SPEED = 10f;
        #endregion

        #region Inspector
        [SerializeField]
        private MinigameProgressBar _bar;
        [SerializeField]
        private SocialMinigame _game;
        [Header("Minigame")]
        [SerializeField]
        private int _requiredInteractions = 6;

        [Header("Tram Visuals")]
        [SerializeField]
        private RawImage _backgroundBlur;
        #endregion

        private int _interactionCount;
        private SwayGroup[] _swayObjects;
        protected override void Awake()
        {
            base.Awake();
            _game.OnInteractionEvent += OnInteraction;
            StartCoroutine(coroutine_TramAnimation());
        }

        protected override void Update()
        {
            base.Update();
            // With the default of 6 required, 3 interactions give a target of 0.5.
            _bar.Value = Mathf.Lerp(_bar.Value, _interactionCount / (float) _requiredInteractions, LocalDeltaTime * BAR_LERP_SPEED);
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();
            StartCoroutine(coroutine_Start());
        }

        private void OnInteraction()
        {
            _interactionCount++;
            _bar.Pump();
            // With default settings, the sixth interaction starts completion.
            if (_interactionCount >= _requiredInteractions)
            {
                StartCoroutine(coroutine_Complete());
            }
        }

        #region Coroutines
        private IEnumerator coroutine_Start()
        {
            // Waits one frame after the panel starts before showing the bar and starting the game.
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

        private IEnumerator coroutine_TramAnimation()
        {
            float x = 0f;
           
            // Unity's null check also becomes true once the image is destroyed, which ends the
            // loop.
            while (_backgroundBlur != null)
            {
                // The offset grows by 2 per second and wraps to [0, 1), so the texture scrolls one
                // full width every half second. For example, x = 0.9 plus 0.2 wraps to 0.1.
                x += 2f * LocalDeltaTime;
                x = Mathf.Repeat(x, 1f);
                Rect uvRect = new Rect(x, 0f, 1f, 1f);
                _backgroundBlur.uvRect = uvRect;

                yield return null;
            }
        }

        #endregion

        /// <summary>
        /// Holds a RectTransform together with the anchored position it had when the group was
        /// created.
        /// </summary>
        private class SwayGroup
        {
            private RectTransform _transform;
            private Vector2 _startAnchoredPosition;

            public SwayGroup(RectTransform transform)
            {
                _transform = transform;
                _startAnchoredPosition = transform.anchoredPosition;
            }
        }
    }
}
