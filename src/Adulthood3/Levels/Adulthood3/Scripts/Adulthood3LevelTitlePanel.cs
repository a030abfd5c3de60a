/*
 * A title panel whose navigation button starts hidden, appears 1.5 seconds after the panel's node
 * starts, and completes the content node when pressed.
 */
using UnityEngine;
using Levels.Minigames.Work;

namespace Levels.Adulthood3 {
public class Adulthood3LevelTitlePanel : AbstractAdulthood3LevelPanel {
	#region Variables
	[SerializeField] private NavButton _navButton;
	#endregion Variables

	#region Initialization
	protected override void Start() {
		base.Start();

		// Hidden immediately so it does not show before OnNodeStart schedules it.
		_navButton.SetStateImmediate(NavButtonState.Hidden);
		_navButton.OnClickEvent += OnStartButtonPressed;
	}
	#endregion Initialization

	#region Input
	private void OnStartButtonPressed() {
		CompleteContentNode();
	}
	#endregion Input

	#region Workflow
	protected override void OnNodeStart() {
		base.OnNodeStart();
		TimeDelayedCallback(1.5f, () => {
			_navButton.SetState(NavButtonState.Visible);
		});
	}
	#endregion Workflow
}


}
