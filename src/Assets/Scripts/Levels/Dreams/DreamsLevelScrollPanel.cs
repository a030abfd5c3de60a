/*
 * Enables scroller input when the node starts and halts the scroller at once when the node
 * completes. A button click completes the node. The scroller is optional, but the button must be
 * assigned.
 */
using UnityEngine;

namespace Game.Levels.Dreams
{
	public class DreamsLevelScrollPanel : AbstractDreamsLevelPanel
	{
		[SerializeField]
		protected ContentScroller _scroller;
		[SerializeField]
		protected NavButton _button;

		#region MonoBehaviour

		protected override void Awake()
		{
			base.Awake();
			_button.OnClickEvent += OnButtonActivate;
		}

		protected override void OnNodeStart()
		{
			base.OnNodeStart();
			
			// The scroller may be left unassigned, so both lifecycle hooks check for null before
			// using it.
			if(_scroller != null)
				_scroller.SetInput(true);
		}

		protected override void OnNodeComplete()
		{
			base.OnNodeComplete();

			if(_scroller != null)
				_scroller.StopImmediate();
		}

		#endregion

		#region Private methods

		private void OnButtonActivate()
		{
			CompleteNode();
		}

		#endregion
		
	}
}
