/*
 * Panel whose next button stays hidden until the node starts. Then the button appears, the shared
 * tray object is deactivated, and a click completes the node; this class never reactivates the
 * tray.
 */
using Levels.Minigames.Grid;

namespace Levels.MovingIn3
{
	using UnityEngine;
	using Daldavel.Audio;
	
	[RequireComponent(typeof(ContentNode))]
	public class MovingIn3LevelPanelCouch : AbstractMovingIn3LevelPanel
	{
		// Inspector
		[SerializeField]
		private NavButton _nextButton = null;

		protected override void Start()
		{
			base.Start();
			
			this._nextButton.OnClickEvent += this.OnNextPressed;
			this._nextButton.SetStateImmediate(NavButtonState.Hidden);
		}
		
		protected override void OnNodeStart()
		{
			base.OnNodeStart();
			
			this._nextButton.SetState(NavButtonState.Visible);
			this._tray.gameObject.SetActive(false);
		}

		private void OnNextPressed()
		{
			this._contentNode.CompleteNode();
		}
	}

}
