/*
 * Panel renderer subclass with no members of its own.
 */
namespace Levels.Crush {
    using UnityEngine;

    public class CrushLevelPanelRendererHand : AbstractCrushLevelPanelRenderer {

    }
}
