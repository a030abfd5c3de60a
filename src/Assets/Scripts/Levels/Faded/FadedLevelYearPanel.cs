/*
 * Completes the panel's content node whenever a touch ends, but only while that node is in the
 * Started state.
 */
using UnityEngine;

namespace Levels.Faded
{
	public class FadedLevelYearPanel : AbstractFadedLevelPanel 
	{	
		protected override void Start()
		{
			base.Start();

			TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;
		}

		private void OnTouchEnd(TouchInfo touch)
		{
			if (ContentNodeState == global::ContentNode.State.Started)
				CompleteContentNode();
		}
	}
}
