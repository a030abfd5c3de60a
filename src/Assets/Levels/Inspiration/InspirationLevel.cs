/*
 * Completes the level when the end drawing panel raises its completion event, with the handler
 * attached in Awake.
 */
namespace Levels.Inspiration {
	using UnityEngine;

	public class InspirationLevel : AbstractLevel {

    [SerializeField]
    private InspirationLevelDrawingPanel _endPanel = null;

    protected override void Awake() {
      base.Awake();

      _endPanel.OnCompleteEvent += OnLastPanelComplete;
    }

    private void OnLastPanelComplete() {
      CompleteLevel();
    }
  }
}
