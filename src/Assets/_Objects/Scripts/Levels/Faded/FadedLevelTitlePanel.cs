/*
 * A title panel whose nav button starts hidden and is shown once its content node starts; pressing
 * the button completes the node.
 */
using UnityEngine;

namespace Levels.Faded
{
	public class FadedLevelTitlePanel : AbstractFadedLevelPanel 
	{
		[SerializeField] NavButton _navButton;

		protected override void Start()
		{
			base.Start();

			_navButton.SetStateImmediate(NavButtonState.Hidden);
			_navButton.OnClickEvent += OnStartButtonPressed;
		}

		private void OnStartButtonPressed()
		{
			CompleteContentNode();
		}

		protected override void OnNodeStart ()
		{
			base.OnNodeStart ();

			_navButton.SetState(NavButtonState.Visible);
		}
	}
}
