/*
 * Runs a level built on a content sequence whose transitions can blend the camera background color
 * and animate the camera. Awake hooks each node's outgoing transition events, sets the starting
 * background from the first panel that enables a color, and registers an eased camera move under
 * the "krish" override. The color blend state is set at transition start, read on every update and
 * cleared at the end. Pressing the end button completes the level.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections;

using System.Collections.Generic;

using System;

using Renmelor.CSM;

namespace Levels.Faded
{
    public class FadedLevel : AbstractLevel
    {
        public ContentSequence ContentSequence =>
            _contentSequence;

        #region Serialized

        [SerializeField]
        private ContentSequence _contentSequence;

        [SerializeField]
        private NavButton _endButton;

        [SerializeField]
        private bool _applyBackgroundColors;

        [SerializeField]
        private ContentNode[] _nodesWithClockTransition;

        [SerializeField]
        private AnimationCurve _krishCameraAnimationCurve;

        [SerializeField]
        private float _krishCameraAnimationTime = 8;

        #endregion

        #region Private Properties

        /// <summary>
        /// Gates the update handler so only transitions whose target panel enables a color, with
        /// applying turned on, change the background.
        /// </summary>
        private bool _lerpColor;
        private Color _startColor;
        private Color _endColor;

        #endregion

        #region AbstractLevelMonoBehaviour Implementation

        protected override void Awake()
        {
            base.Awake();

            var nodes = _contentSequence.Nodes;
            foreach (var node in nodes)
            {
                node.ToNext.OnStartEvent.AddListener(OnNodeTransitionStart);
                node.ToNext.OnUpdateEvent.AddListener(OnNodeTransitionUpdate);
                node.ToNext.OnEndEvent.AddListener(OnNodeTransitionEnd);
            }

            // Seeds the background from the first node in sequence order whose panel enables a
            // color; nodes without a panel are skipped, and _applyBackgroundColors is not checked
            // here.
            for (int i = 0; i < nodes.Length; i++)
            {
                var panel = nodes[i].node.GetComponent<AbstractFadedLevelPanel>();

                if (panel == null)
                    continue;

                if (panel.BackgroundColor.enabled)
                {
                    Camera.main.backgroundColor = panel.BackgroundColor.value;
                    break;
                }
            }

            _contentSequence.SetCustomOverride("krish", HandleTransitionHandler);
        }

        protected override void Start()
        {
            base.Start();

            _endButton.OnClickEvent += OnEndButtonPressed;
        }

        #endregion

        #region Private Methods

        private void OnEndButtonPressed()
        {
            CompleteLevel();
        }

        private void OnNodeTransitionStart(TransitionEventInfo transitionInfo)
        {
            var panel = transitionInfo.to.GetComponent<AbstractFadedLevelPanel>();

            if (_applyBackgroundColors && panel != null && panel.BackgroundColor.enabled)
            {
                // Starts from the color currently on screen, so an interrupted or skipped blend
                // still continues smoothly.
                _startColor = Camera.main.backgroundColor;
                _endColor = panel.BackgroundColor.value;
                _lerpColor = true;
            }
        }

        private void OnNodeTransitionUpdate(TransitionEventInfo transitionInfo)
        {
            if (_lerpColor)
            {
                Camera.main.backgroundColor = Color.Lerp(_startColor, _endColor, transitionInfo.t);
            }
        }

        private void OnNodeTransitionEnd(TransitionEventInfo transitionInfo)
        {
            // Clearing here keeps later transitions into panels without a color from moving the
            // background.
            _lerpColor = false;
        }

        private IEnumerator HandleTransitionHandler(ContentNode from, ContentNode to, Action<float> updateCallback)
        {
            // Progress t is linear in time and passed unchanged to updateCallback, while only the
            // camera position follows the curve; with 8 seconds, 2 seconds in gives t = 0.25.
            float startTime = Time.time;
            float endTime = startTime + _krishCameraAnimationTime;
            while (Time.time < endTime)
            {
                var t = Mathf.InverseLerp(startTime, endTime, Time.time);
                var calculatedT = _krishCameraAnimationCurve.Evaluate(t);
                LevelCamera.Instance.Lerp(from.CameraRegion, to.CameraRegion, calculatedT);
                updateCallback(t);
                yield return null;
            }

            // The last frame inside the loop can stop short of t = 1, so the camera is snapped to
            // the target region.
            LevelCamera.Instance.Set(to.CameraRegion);
        }

        #endregion
    }
}
