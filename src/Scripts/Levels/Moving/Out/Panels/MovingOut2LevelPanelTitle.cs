/*
 * Title panel whose next button, hooked up in Start, completes its content node when clicked.
 */
namespace Levels.Moving.Out
{
	using UnityEngine;
	using Daldavel.Audio;

	public class MovingOut2LevelPanelTitle : AbstractMovingLevelPanel
	{
		[SerializeField]
		private NavButton _nextButton = default(NavButton);

		protected override void Start()
		{
			base.Start();
			
			this._nextButton.OnClickEvent += this.OnButtonPressed;
		}

		private void OnButtonPressed()
		{
			this._contentNode.CompleteNode();
		}
	}
}
