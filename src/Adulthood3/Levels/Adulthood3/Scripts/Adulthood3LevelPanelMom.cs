/*
 * Runs a talking panel. Each interaction from the talking minigame increments a counter, pumps the
 * progress bar and shows the character's mouth for 0.4 s; reaching the required count completes
 * the node. The panel also registers a custom transition under the content sequence key "phone".
 * That transition fades an opaque overlay away and raises the ambience volume from 0 to 1 over one
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using Levels.Minigames;
using Levels.Minigames.MomTalking;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Adulthood3
{
    public class Adulthood3LevelPanelMom : AbstractAdulthood3LevelInteractivePanel
    {
        #region Constants
        private const float BAR_LERP_SPEED = 10f;
        #endregion

        #region Inspector
        [SerializeField]
        private int _requiredInteractions = 4;
        [Header("Game")]
        [SerializeField]
        private MinigameProgressBar _bar;
        [SerializeField]
        private MomTalkingMinigame _game;

        [Header("Visual Components")]
        [SerializeField]
        private CanvasGroup _florenceMouth;
        [SerializeField]
        private Image _fader;
        #endregion

        private int _interactions;


        protected override void Awake()
        {
            base.Awake();
            _game.OnInteractionEvent += OnInteraction;
            _florenceMouth.alpha = 0f;

            // Registers HandleTransitionHandler with the level's content sequence under the key
            // "phone".
            Level.ContentSequence.SetCustomOverride("phone", HandleTransitionHandler);

            // The fader starts fully opaque, so the panel stays covered until the transition fades
            // it out.
            _fader.color = _fader.color.ToOpaque();
        }

        protected override void Start()
        {
            base.Start();
            // Ambience starts silent and is raised only by the transition handler.
            _ambience.SetParameter(VOLUME_PROPERTY, 0f);
        }

        protected override void Update()
        {
            base.Update();
            _bar.Value = Mathf.Lerp(_bar.Value, _interactions / (float) _requiredInteractions, LocalDeltaTime * BAR_LERP_SPEED);
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();
            StartCoroutine(coroutine_Start());
        }

        private void OnInteraction()
        {
            _interactions++;
            _bar.Pump();
            _florenceMouth.alpha = 1f;
            // Each interaction schedules its own hide, so after quick repeated interactions the
            // mouth can close 0.4 s after an earlier interaction rather than the latest one.
            TimeDelayedCallback(0.4f, () =>
            {
                _florenceMouth.alpha = 0f;
            });

            // With the default of 4 required, the fourth interaction starts completion.
            if (_interactions >= _requiredInteractions)
            {
                StartCoroutine(coroutine_Complete());
            }
        }

        #region Coroutines
        private IEnumerator coroutine_Start()
        {
            yield return WaitForSeconds(0.5f);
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

        private IEnumerator HandleTransitionHandler(ContentNode from, ContentNode to, System.Action<float> updateCallback)
        {
            float startTime = Time.time;
            float endTime = startTime + 1f;

            while (Time.time < endTime)
            {

                // Progress t runs from 0 to 1 over one second of game time. At t = 0.5, the fader
                // alpha and the ambience volume are both 0.5.
                float t = Mathf.InverseLerp(startTime, endTime, Time.time);
                updateCallback(t);
                _fader.color = _fader.color.ToAlpha(1f - t);
                _ambience.SetParameter(VOLUME_PROPERTY, t);
                yield return null;
            }

            // The loop can exit before t reaches 1, so the final transparent fader and full volume
            // are set explicitly.
            _fader.color = _fader.color.ToTransparent();
            _ambience.SetParameter(VOLUME_PROPERTY, 1f);
        }
        #endregion
    }
}
