/*
 * Runs the tooth-brushing panel. Every direction change reported by the toothbrush minigame adds
 * one brush, and the progress bar tracks brushes against the required count. Each frame, the
 * character animation is scrubbed to the touch position instead of playing normally. When the
 * count reaches the requirement, the bar hides, input stops and the content node completes half a
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using Levels.Minigames;
using Levels.Minigames.Toothbrush;
using UnityEngine;

namespace Levels.Adulthood3
{
    [RequireComponent(typeof(ContentNode))]
    public class Adulthood3LevelPanelBathroom : AbstractAdulthood3LevelInteractivePanel
    {
        #region Inspector
        [Header("Visuals")]
        [SerializeField]
        private Animator _florenceAnimator;

        [SerializeField]
        [Tooltip("The amount of direction-changes the player must commit in order to complete this panel")]
        private int _requiredBrushes = 30;
        [Header("Game")]
        [SerializeField]
        private MinigameProgressBar _bar;
        [SerializeField]
        private ToothbrushMinigame _game;
        #endregion

        private int _totalBrushes;
        private bool _completing;
        private float _currentX;
        protected float _animationTime;

        protected override void Awake()
        {
            base.Awake();
            _game.OnDirectionChange += OnToothbrushInteraction;
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();
            StartCoroutine(coroutine_Start());
        }

        protected override void Update()
        {
            base.Update();
            if (ContentNodeState == ContentNode.State.Complete)
            {
                return;
            }
            // The animator is frozen at speed 0, and its "anim" clip is positioned by normalized
            // time. That time follows the touch x, smoothed at a rate of 20 times Time.deltaTime.
            _animationTime = Mathf.Lerp(_animationTime, _game.TouchPosition.x, Time.deltaTime * 20f);
            _florenceAnimator.Play("anim", 0, _animationTime);
            _florenceAnimator.speed = 0f;

            // With the default of 30 required, 15 brushes give a target of 0.5, and the bar eases
            // toward it.
            float newValue = (float) _totalBrushes / (float) _requiredBrushes;
            if (newValue != _bar.Value)
            {
                _bar.Value = Mathf.Lerp(_bar.Value, newValue, LocalDeltaTime * 20f);
            }

            // _completing makes sure the completion coroutine starts only once, even though Update
            // keeps running until the node reports Complete.
            if (!_completing && _totalBrushes >= _requiredBrushes)
            {
                _completing = true;
                StartCoroutine(coroutine_Complete());
            }
        }

        private void OnToothbrushInteraction()
        {
            _totalBrushes++;
        }

        #region Coroutines

        private IEnumerator coroutine_Start()
        {
            // Waits one frame after the panel starts before showing the bar.
            yield return null;
            _bar.Show();
        }

        private IEnumerator coroutine_Complete()
        {
            _bar.Hide();
            _game.DisableInput();
            yield return WaitForSeconds(0.5f);
            CompleteContentNode();
        }
        #endregion
    }
}
