/*
 * Hides the nav button immediately on Start and switches it to visible when the panel starts.
 */
using UnityEngine;

namespace Levels.Together {
	public class TogetherLevelPanelSleepingNight : AbstractTogetherLevelInteractivePanel {

		[SerializeField]
		NavButton _navButton;

		//Lifecycle

		protected override void Start() {
			base.Start();
			_navButton.SetStateImmediate(NavButtonState.Hidden);
		}

		//Panel overrides

		protected override void OnPanelStart() {
			base.OnPanelStart();
			_navButton.SetState(NavButtonState.Visible);
		}
	}
}
