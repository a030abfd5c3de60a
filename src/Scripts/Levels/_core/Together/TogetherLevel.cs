/*
 * Controls the together level's content sequence. The start button advances it and the end button
 * completes the level. Each node transition blends the main camera background from its current
 * color to the target panel's color when that panel has one enabled. Transitions named painting
 * are replaced by a timed coroutine that moves the level camera between regions along a curve
 * while reporting progress.
 */
namespace Levels.Together {
	using Renmelor.CSM;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class TogetherLevel : AbstractLevel {

		[Header("Object references")]
		[SerializeField]
		ContentSequence _contentSequence;

		[SerializeField]
		NavButton _startButton;

		[SerializeField]
		NavButton _endButton;

		[Header("Animation")]
		[SerializeField]
		AnimationCurve _paintingCameraAnimationCurve;

		[SerializeField]
		float _paintingCameraAnimationTime = 8;

		private bool _lerpColor;
		private Color _startColor;
		private Color _endColor;

		//Lifecycle

		protected override void Awake() {
			base.Awake();

			var nodeProperties = _contentSequence.Nodes;

			foreach(var node in nodeProperties) {
				node.ToNext.OnStartEvent.AddListener(OnNodeTransitionStart);
				node.ToNext.OnUpdateEvent.AddListener(OnNodeTransitionUpdate);
				node.ToNext.OnEndEvent.AddListener(OnNodeTransitionEnd);
			}
			// The camera starts with the color of the first panel, in sequence order, that has its
			// background color enabled; nodes without a panel are skipped.
			for(int i = 0; i < nodeProperties.Length; i++) {
				var p = (nodeProperties[i].node as ContentNode).GetComponent<AbstractTogetherLevelPanel>();
				if(p != null) {
					if(p.BackgroundColor.enabled) {
						Camera.main.backgroundColor = p.BackgroundColor.value;
						break;
					}
				}
			}

			_contentSequence.SetCustomOverride("painting", HandleTransitionHandler);
		}

		protected override void Start() {
			base.Start();

			_startButton.OnClickEvent += OnStartButtonPressed;
			_endButton.OnClickEvent += OnEndButtonPressed;
		}

		//Events

		private void OnStartButtonPressed() {
			_contentSequence.Next();
		}

		private void OnEndButtonPressed() {
			CompleteLevel();
		}

		private void OnNodeTransitionStart(TransitionEventInfo transitionInfo) {
			var p = transitionInfo.to.GetComponent<AbstractTogetherLevelPanel>();
			if(p != null) {
				_startColor = Camera.main.backgroundColor;
				_endColor = p.BackgroundColor.value;
				// Colors are captured for any panel but only blended when enabled; otherwise the
				// camera keeps its color through this transition.
				if(p.BackgroundColor.enabled) _lerpColor = true;
			}
		}

		private void OnNodeTransitionUpdate(TransitionEventInfo transitionInfo) {
			if(!_lerpColor) return;
			Camera.main.backgroundColor = Color.Lerp(_startColor, _endColor, transitionInfo.t);
		}

		private void OnNodeTransitionEnd(TransitionEventInfo transitionInfo) {
			_lerpColor = false;
		}

		private IEnumerator HandleTransitionHandler(ContentNode from, ContentNode to, Action<float> updateCallback) {
			
			float startTime = Time.time;
			float endTime = startTime + _paintingCameraAnimationTime;

			while(Time.time < endTime) {
				// Linear time drives the progress callback while the curve shapes the camera
				// motion: with 8 seconds, at 2 seconds in t is 0.25 and the camera uses the
				// curve's value at 0.25.
				float t = Mathf.InverseLerp(startTime, endTime, Time.time);
				float tc = _paintingCameraAnimationCurve.Evaluate(t);
				LevelCamera.Instance.Lerp(from.CameraRegion, to.CameraRegion, tc);
				updateCallback(t);
				yield return null;
			}

			// Snaps to the target region because the loop exits before t reaches exactly 1.
			LevelCamera.Instance.Set(to.CameraRegion);
		}
	}
}
