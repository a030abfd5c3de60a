/*
 * Keeps the nav button hidden from Start until this panel's content node completes, then switches
 * it to visible.
 */
using UnityEngine;

namespace Levels.Together {
	public class TogetherLevelTitlePanel : AbstractTogetherLevelPanel {

		[SerializeField]
		NavButton _navButton;

		//Lifecycle

		protected override void Start() {
			base.Start();
			_navButton.SetStateImmediate(NavButtonState.Hidden);
		}

		//Panel overrides

		protected override void OnNodeComplete() {
			base.OnNodeComplete();
			_navButton.SetState(NavButtonState.Visible);
		}
	}
}
