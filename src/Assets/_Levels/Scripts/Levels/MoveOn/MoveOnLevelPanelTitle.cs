/*
 * Shows the next button two seconds after Start and completes the content node when that button is
 * clicked.
 */
using UnityEngine;

namespace Levels.MoveOn
{
	public class MoveOnLevelPanelTitle : AbstractMoveOnLevelPanel
	{
		[SerializeField]
		private NavButton _nextButton;

		protected override void Start()
		{
			base.Start();
			_nextButton.OnClickEvent += CompleteContentNode;
		    TimeDelayedCallback(2f, () =>
		    {
                _nextButton.SetState(NavButtonState.Visible);
		    });
		}
	}
}
