/*
 * Items panel that uses the shared items-panel behaviour with nothing added.
 */
using UnityEngine;

namespace Levels.MovingOut3 {

    [RequireComponent(typeof(ContentNode))]
    public class MovingOut3LevelPanelKitchen : AbstractMovingOut3LevelItemsPanel {
    }
}
