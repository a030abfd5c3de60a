/*
 * Wires up the wake-up level's content sequence. The end button completes the level, and each
 * node's outgoing transition notifies the target panel when it starts. Halfway through the
 * transition, the level applies the target panel's background color, if enabled, and calls the
 * panel's midpoint hook. The camera starts with the first node's background color.
 */
namespace Levels.WakeUp {
	using Renmelor.CSM;
	using System.Collections.Generic;
	using UnityEngine;

	public class WakeUpLevel : AbstractLevel {

		[SerializeField]
		private ContentSequence _contentSequence;

		[SerializeField]
		private NavButton _endLevelButton;

		private Dictionary<ContentNode, bool>  _backgroundColors;

		protected override void Start() {
			base.Start();
			_endLevelButton.OnClickEvent += CompleteLevel;

			_backgroundColors = new Dictionary<ContentNode, bool>();

			var nodeProperties = _contentSequence.Nodes;
			foreach(var node in nodeProperties) {
				node.ToNext.OnUpdateEvent.AddListener(OnNodeTransitionUpdate);
				node.ToNext.OnStartEvent.AddListener(OnNodeTransitionStart);
				// A node's entry turns true at its first transition midpoint and is never cleared
				// here, so the color change and midpoint hook run once per node.
				_backgroundColors.Add(node.node, false);
			}

			LevelCamera.Instance.SetBackgroundColor((nodeProperties[0].node as ContentNode).GetComponent<AbstractWakeUpLevelPanel>().BackgroundColor.value);
		}

		#region Node Events
		void OnNodeTransitionStart(TransitionEventInfo transitionInfo) {
			var p = transitionInfo.to.GetComponent<AbstractWakeUpLevelPanel>();
			p.OnTransitionStart();
		}

		void OnNodeTransitionUpdate(TransitionEventInfo transitionInfo) {
			if(_backgroundColors[transitionInfo.to]) return;

			if(transitionInfo.t >= 0.5f) {
				_backgroundColors[transitionInfo.to] = true;
				var p = transitionInfo.to.GetComponent<AbstractWakeUpLevelPanel>();
				if(p.BackgroundColor.enabled) LevelCamera.Instance.SetBackgroundColor(p.BackgroundColor.value);

				p.OnTransitionMidpoint();
			}
		}
		#endregion
	}
}
