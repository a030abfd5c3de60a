/*
 * Items panel that also clears the shared tray's IsVisible flag when its node completes.
 */
using UnityEngine;

namespace Levels.MovingOut3 {

    [RequireComponent(typeof(ContentNode))]
    public class MovingOut3LevelPanelLivingRoom : AbstractMovingOut3LevelItemsPanel {

        protected override void OnNodeComplete()
        {
            base.OnNodeComplete();

            // The tray's Update reads this flag each frame to pick its vertical position.
            _tray.IsVisible = false;
        }
    }
}
