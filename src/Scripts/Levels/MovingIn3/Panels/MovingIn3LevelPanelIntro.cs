/*
 * Intro panel: the next button is hidden at Start and shown one second after the node starts. The
 * click handler is hooked up in Start, and a click completes the node.
 */
using Daldavel.Audio;

namespace Levels.MovingIn3
{
	using UnityEngine;

	public class MovingIn3LevelPanelIntro : AbstractMovingIn3LevelPanel
	{
		[SerializeField]
		private NavButton _nextButton = null;

		protected override void Start()
		{
			base.Start();

			this._nextButton.OnClickEvent += this.OnNextButtonClicked;
			this._nextButton.SetStateImmediate(NavButtonState.Hidden);
		}

		private void OnNextButtonClicked()
		{
			this._contentNode.CompleteNode();
		}

		protected override void OnNodeStart()
		{
			base.OnNodeStart();
			
			TimeDelayedCallback(1.0f, () =>
			{
				this._nextButton.SetState(NavButtonState.Visible);
			});
		}
		
	}

}
